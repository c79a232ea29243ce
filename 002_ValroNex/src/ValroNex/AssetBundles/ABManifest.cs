/*
 * Holds a list of asset bundle records and a version string, and converts both to and from JSON
 * with FullSerializer. Records are matched by path. Callers can drop records whose path is not in
 * a given list, or set the byte size of one record.
 */
using Discord;
using System.Collections.Generic;
using System.Linq;
using FS = FullSerializer;

namespace ValroNex.AssetBundles
{
	public class ABManifest
	{
		public class Bundle
		{
			public string        key;
			public bool          packedToBuild;
			public string        hashKey;
			public string        path;
			public string        userGroup;
			public List<string>  bundleDependencies = new List<string>();
			public int           sagaLevel          = 1;
			/// <summary>
			/// The default -1 marks a size that is not known; the cache's validity check skips the
			/// length comparison for it.
			/// </summary>
			public long          fileSize           = -1L;

            public int FileSizeInMegabytes
            {
                // Integer division by 1048576 truncates, so 1,572,864 bytes gives 1 and the
                // default -1 gives 0.
                get { return (int)(fileSize / 1048576); }
            }
		}

		public List<Bundle> bundles = new List<Bundle>();
		public string        version = "0.0.0.0";

		public void RemoveUnused(List<string> usedBundles) {
			// Keeps only records whose path appears in usedBundles, compared by string equality.
			bundles.RemoveAll(x => !usedBundles.Contains(x.path));
		}


		public static ABManifest LoadFromJson(string json) {
			var manifest = new ABManifest();
			var serializer = new FS.fsSerializer();
			var data = FS.fsJsonParser.Parse(json);
			serializer.TryDeserialize(data, ref manifest);

			return manifest;
		}

		public string ToJson() {
			var serializer	= new FS.fsSerializer();
			FS.fsData data  = null;
			serializer.TrySerialize(typeof(ABManifest), this, out data);

			return FS.fsJsonPrinter.PrettyJson(data);
		}

        /// <summary>
        /// Updates the first record with an equal path; when none matches it only logs an error.
        /// </summary>
        internal void SetBundleSize(string path, long fileSize)
        {
            var bundle = bundles.Find(b => b.path.Equals(path));

            if (bundle != null)
            {
                bundle.fileSize = fileSize;
            }
            else
            {
                Log.Error("Cannot set file size for asset bundle {0}, because it's nonexistent.", path);
            }
        }
    }
}
