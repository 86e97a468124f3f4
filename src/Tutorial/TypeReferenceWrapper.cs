using System;
using DorraVan._Source.Bunnies.Behaviours;
using UnityEngine;

namespace DorraVan._Source.Tutorial
{
    /// <summary>
    /// Names one BunnyBehaviour type in the inspector by its full name; GetType gives that type,
    /// so the tutorial keys its screens by behaviour type.
    /// </summary>
    [Serializable]
    public class TypeReferenceWrapper
    {
        [SerializeField] private string typeName;

        public new Type GetType()
        {
            return typeof(BunnyBehaviour).Assembly.GetType(typeName);
        }
    }
}
