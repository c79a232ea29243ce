/*
 * Stores objects as compact JSON files in Unity's temporary cache directory, one file per key,
 * named by the hex MD5 of the key's UTF-8 bytes. Save serializes with FullSerializer and writes
 * the file, and Load reads it back and deserializes, giving null when no file exists. A serializer
 * failure or warning throws through AssertSuccessWithoutWarnings.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using FullSerializer;
using System.IO;
using UnityDI;

namespace Discord
{
  [InjectableObject(InjectableScope.Singleton)]
  public class Cache
	{
    // Variables
    [Dependency]
    protected Core core;

    private string storagePath = Application.temporaryCachePath;


    // Public Methods
    public string GetFileName(string key)
    {
      UTF8Encoding enc = new UTF8Encoding();
      byte[] bytes = enc.GetBytes(key);

      MD5CryptoServiceProvider csp = new MD5CryptoServiceProvider();
      byte[] hash = csp.ComputeHash(bytes);

      string result = "";
      for (int i = 0; i < hash.Length; i++)
      {
        // Each byte becomes two lowercase hex digits, so 10 gives "a", which is padded to "0a",
        // and the 16 MD5 bytes give 32 characters.
        result += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
      }

      return result.PadLeft(32, '0');
    }

    public T Load<T> (string key) where T: class, new() 
		{
      // For a class type this is null, which is what callers get when the key has no file.
      var result = default(T);
      var serializedString = ReadCacheFile(GetFileName(key));

      if (serializedString != null) {
        var serializer = new fsSerializer();

        var data = fsJsonParser.Parse(serializedString);
        serializer.TryDeserialize(data, ref result).AssertSuccessWithoutWarnings();
      }

      return result;
		}

		public void Save<T> (string key, T data) where T: class, new()
		{
      var serializer = new fsSerializer();
      fsData serializedData;

      serializer.TrySerialize(data, out serializedData).AssertSuccessWithoutWarnings();

      WriteCacheFile(GetFileName(key), fsJsonPrinter.CompressedJson(serializedData));
		}


    // Platform specifics
    private string ReadCacheFile(string fileName)
    {
      try
      {
        using (StreamReader sr = new StreamReader(Path.Combine(storagePath, fileName)))
        {
          return sr.ReadToEnd();
        }
      }
      catch (FileNotFoundException)
      {}

      // Only a missing file is turned into null here; other I/O exceptions reach the caller.
      return null;
    }

    private void WriteCacheFile(string fileName, string value)
    {
      // This constructor overwrites any existing file for the key rather than appending to it.
      using (StreamWriter sw = new StreamWriter(Path.Combine(storagePath, fileName)))
      {
        sw.WriteLine(value);
      }
    }
  }
}
