using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DorraVan._Source.Mobile
{
    /// <summary>
    /// Shows the tutorial screen: a panel with the sprite of the requested image type.
    /// </summary>
    public class ImageManager : MonoBehaviour
    {
        [SerializeField] private List<ImageStruct> images;
        [SerializeField] private Image image;
        [SerializeField] private GameObject panel;

        public void UpdateImage(ImageTypes type)
        {
            image.sprite = images.First(x => x.type == type).sprite;
        }

        public void ShowImage()
        {
            panel.SetActive(true);
        }

        public void HideImage()
        {
            panel.SetActive(false);
        }
    }
}
