/*
 * Base for HUD widgets: subclasses bind their data in Setup, while Activate and Deactivate toggle
 * the shared content object.
 */
using UnityEngine;

namespace DorraVan._Source.UserInterface.HUD
{
    public abstract class UiInformation : MonoBehaviour
    {
        [SerializeField] protected GameObject content;

        public abstract void Setup();
        
        public void Activate()
        {
            content.SetActive(true);
        }

        public void Deactivate()
        {
            content.SetActive(false);
        }
    }
}
