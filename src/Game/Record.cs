/*
 * Keeps the best score in PlayerPrefs under one key, with 0 when nothing has been saved yet.
 */
using UnityEngine;

namespace DorraVan._Source.Game
{
    public class Record
    {
        public event System.Action OnNewRecord;

        private bool _isNewRecord = false;

        private const string RecordKey = "Record";

        public int GetLastRecord()
        {
            return PlayerPrefs.GetInt(RecordKey, 0);
        }

        public void SetRecord(int value)
        {
            int lastRecord = GetLastRecord();

            // Only a strictly higher value counts, so tying the record clears the flag.
            // OnNewRecord fires before the write, so a listener calling GetLastRecord still reads
            // the old best.
            if (value > lastRecord)
            {
                _isNewRecord = true;
                
                OnNewRecord?.Invoke();
                PlayerPrefs.SetInt(RecordKey, value);
            }
            else
            {
                _isNewRecord = false;
            }
        }

        public bool IsNewRecord()
        {
            return _isNewRecord;
        }
    }
}
