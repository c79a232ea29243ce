/*
 * Attributes that mark classes and fields for data serialization, with an optional field name.
 */
using System;

namespace Discord
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DataSerializableFieldAttribute : Attribute
    {
        /// <summary>
        /// Name stays null when no explicit name is given.
        /// </summary>
        public DataSerializableFieldAttribute()
        {
            Name = null;
        }

        public DataSerializableFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Marker attribute with no data; its presence on a class is the only signal.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataSerializableClassAttribute : Attribute
    {
    }
}
