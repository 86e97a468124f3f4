// Stand-in for SubclassSelector: an inspector attribute for [SerializeReference] fields; nothing to do here.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class SubclassSelectorAttribute : Attribute
{
}
