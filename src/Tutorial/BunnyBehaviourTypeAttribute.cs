/*
 * Marker attribute with no members, usable on any target by default.
 */
using System;
using DorraVan._Source.Bunnies.Behaviours;

namespace DorraVan._Source.Tutorial
{
    public class BunnyBehaviourTypeAttribute : Attribute
    {

    }
}
