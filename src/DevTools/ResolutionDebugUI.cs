/*
 * Debug overlay that writes the display's current mode, the window size and the fullscreen mode
 * into a text field.
 */
using UnityEngine;
using TMPro;

namespace DorraVan._Source.DevTools
{
    public class ResolutionDebugUI : MonoBehaviour
    {
        public TMP_Text debugText; 

        void Start()
        {
            UpdateDebugText();
        }

        void Update()
        {
            // Rewritten every frame, so resizes and mode switches show up at once.
            UpdateDebugText();
        }

        void UpdateDebugText()
        {
            debugText.text = $"Screen.currentResolution: {Screen.currentResolution.width}x{Screen.currentResolution.height} @ {Screen.currentResolution.refreshRate}Hz\n" +
                             $"Screen.width/height: {Screen.width}x{Screen.height}\n" +
                             $"Fullscreen Mode: {Screen.fullScreenMode}";
        }
    }
}
