/*
 * Tags a class with one ImageTypes value; it applies only to classes and only once per class.
 */
using System;

namespace DorraVan._Source.Tutorial
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class BunnyForImageAttribute : Attribute
    {
        public ImageTypes ImageType { get; }

        public BunnyForImageAttribute(ImageTypes imageType) { this.ImageType = imageType; }
    }
}
