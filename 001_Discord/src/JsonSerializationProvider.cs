/*
 * Singleton registered as the SerializationProvider, turning objects into compressed JSON and back
 * with FullSerializer. Registered converter types are instantiated fresh on every call, so each
 * needs a public parameterless constructor. A registration affects only later calls.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace Discord
{
  [InjectableObject(InjectableScope.Singleton, typeof(SerializationProvider))]
  public class JsonSerializationProvider: SerializationProvider
  {
    private List<Type> converterTypes = new List<Type>();

    public string serialize<T>(T obj) where T : class
    {
      var serializer = new fsSerializer();
      fsData serializedData;

      foreach (Type t in converterTypes)
      {
        fsBaseConverter converter = (fsBaseConverter) Activator.CreateInstance(t);
        serializer.AddConverter(converter);
      }

      // This throws if serialization fails or produces any warning, instead of returning partial
      // JSON.
      serializer.TrySerialize(obj, out serializedData).AssertSuccessWithoutWarnings();
      return fsJsonPrinter.CompressedJson(serializedData);
    }

    public T deserialize<T>(string str) where T : class
    {
      var result = default(T);
      var serializer = new fsSerializer();

      foreach (Type t in converterTypes)
      {
        fsBaseConverter converter = (fsBaseConverter) Activator.CreateInstance(t);
        serializer.AddConverter(converter);
      }

      var data = fsJsonParser.Parse(str);
      serializer.TryDeserialize<T>(data, ref result).AssertSuccessWithoutWarnings();

      return result;
    }

    public void AddConverterType<T>() where T : fsBaseConverter
    {
      // Registering the same converter type twice keeps a single entry.
      if (!converterTypes.Contains(typeof(T)))
      {
        converterTypes.Add(typeof(T));
      }
    }

    public void RemoveConverterType<T>() where T : fsBaseConverter
    {
      // Removing a type that was never registered does nothing.
      converterTypes.Remove(typeof(T));
    }
  }
}
