/*
 * Writes each session timer tick from G.GameSession into an mm:ss label.
 */
using System;
using DorraVan._Source.Game;
using TMPro;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.UserInterface.HUD
{
    public class TimerView : UiInformation
    {
        [SerializeField] private TMP_Text timerText;
        
        public override void Setup()
        {
            G.GameSession.OnTimerTick
                .Subscribe(OnTimerChanged)
                .AddTo(this);
        }
        
        private void OnTimerChanged(float value)
        {
            // Both parts are floored and zero-padded, so 125.7 seconds gives 2 minutes and 5
            // seconds, shown as "02:05".
            var min = Mathf.FloorToInt(value / 60);
            var sec = Mathf.FloorToInt(value % 60);
            timerText.text =  min.ToString("00") + ":" + sec.ToString("00");
        }
    }
}
