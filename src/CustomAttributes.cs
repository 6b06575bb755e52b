using System;
using UnityEngine;

namespace CustomAttributes
{
    /// <summary>
    /// Shows a field in the inspector without letting it be edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnly : PropertyAttribute
    {
    }

    /// <summary>
    /// Draws the named fields of a nested type (or of each array element) inline.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Expand : PropertyAttribute
    {
        public readonly bool expanded;
        public readonly bool showLabels;
        public readonly string[] fields;

        public Expand(params string[] fields) : this(false, false, fields)
        {
        }

        public Expand(bool expanded, params string[] fields) : this(expanded, false, fields)
        {
        }

        public Expand(bool expanded, bool showLabels, params string[] fields)
        {
            this.expanded = expanded;
            this.showLabels = showLabels;
            this.fields = fields;
        }
    }

    /// <summary>
    /// Edits a string field as a choice among the names of an enum, optionally only those with the given prefixes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumAsString : PropertyAttribute
    {
        public readonly Type enumType;
        public readonly string[] prefixes;

        public EnumAsString(Type enumType, params string[] prefixes)
        {
            this.enumType = enumType;
            this.prefixes = prefixes;
        }
    }

    /// <summary>
    /// Edits a string field as a choice among the project's tags.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TagAsString : PropertyAttribute
    {
    }

    /// <summary>
    /// Keeps a numeric field from going below zero in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Positive : PropertyAttribute
    {
    }

    /// <summary>
    /// Edits a flags enum field as a set of toggles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumFlag : PropertyAttribute
    {
    }
}
