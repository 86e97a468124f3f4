/*
 * Switches the mouse cursor between free and visible for screens, and locked and hidden for play.
 */
using UnityEngine;

namespace DorraVan._Source.Game
{
    public class CursorStates
    {
        public void Show()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        public void Hide()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
}
