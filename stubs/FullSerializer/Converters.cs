// Stand-in for the FullSerializer library: the converter base classes user code overrides.
using System;

namespace FullSerializer
{
    /// <summary>
    /// Converter bases whose default CreateInstance builds the object through
    /// fsSerializer.CreateObject.
    /// </summary>
    public abstract class fsBaseConverter
    {
        public fsSerializer Serializer;

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return fsSerializer.CreateObject(storageType);
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);
        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);
    }

    public abstract class fsDirectConverter : fsBaseConverter
    {
        public abstract Type ModelType { get; }
    }
}
