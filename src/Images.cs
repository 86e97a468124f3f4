/*
 * Serializable pairing of a sprite with an ImageTypes category, editable in Unity's inspector.
 */
using UnityEngine;

public enum ImageTypes
{
    Tutorial,
    SomeOtherType,
    BunnyCatching,
    BunnyGnawing,
    BunnyFalling,
    BunnyReleasing
}

[System.Serializable]
public struct ImageStruct
{
    public Sprite sprite;
    public ImageTypes type;
}
