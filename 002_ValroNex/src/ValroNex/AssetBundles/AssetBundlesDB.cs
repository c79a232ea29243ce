/*
 * Maps bundle paths to bundles and the assets assigned to them. Data loads from the "assetBundles"
 * text resource and is saved as JSON under the project's Editor/Resources folder. SetAssetBundle
 * keeps each asset path in at most one bundle, and UpdateManifest brings an ABManifest's records
 * in line with the current bundle keys.
 */
using ValroNex.Extensions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FS = FullSerializer;

namespace ValroNex.AssetBundles
{
	public class AssetBundlesDB
	{
		/// <summary>
		/// Описания сущностей.
		/// Bundle - сущность, которая непосредстенно меапится в AssetBundle и сохраняется на диск.
		/// </summary>
		public class Bundle
		{
			public string                        path;
			public List<string>                  bundleDependencies = new List<string>();
			/// <summary>
			/// Keyed by asset path.
			/// </summary>
			public Dictionary<string, Asset>     assets             = new Dictionary<string, Asset>();
		}

		public class Asset
		{
			public string name;
			public string path;
			public string extension;
		}

		public Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

		public void Load() {
			// A missing resource leaves the current dictionary untouched.
			TextAsset textDB = Resources.Load<TextAsset>("assetBundles");
			if (textDB != null) {
				Parse(textDB.text);
			}
		}

		void Parse(string text) {
			FS.fsData data  = FS.fsJsonParser.Parse(text);

			// Cleared first, so parsed data replaces the old content instead of merging with it.
			bundles.Clear();
			var serializer = new FS.fsSerializer();
			serializer.TryDeserialize(data, ref bundles);
		}

		public void Save() {
			FS.fsSerializer serializer = new FS.fsSerializer();
			FS.fsData data = null;

			serializer.TrySerialize(typeof(Dictionary<string, Bundle>), bundles, out data);
			string jsonText = FS.fsJsonPrinter.PrettyJson(data);

			string dbPath	= Application.dataPath + "/Editor/Resources/assetBundles.json";

			System.IO.File.WriteAllText(dbPath, jsonText);
		}
		
		/// <summary>
		/// Splits on '/' and then on the last '.'. For example, "Art/ui/icon.png" gives name "icon"
		/// and extension "png"; a file name without a dot gets an empty extension.
		/// </summary>
		static Asset LoadAsset(string assetPath) {
			string[] splitPath = assetPath.Split('/');
			var name = splitPath[splitPath.Length - 1];

			var dot = name.LastIndexOf('.');
			return new Asset {
				path      = assetPath,
				name      = dot < 0 ? name : name.Substring(0, dot),
				extension = dot < 0 ? string.Empty : name.Substring(dot + 1)
			};
		}
		
		/// <summary>
		/// Creates the bundle if it is new, adds or replaces the asset in the bundle with that
		/// path, and removes the asset from every other bundle. An empty bundle path matches no
		/// bundle, so the asset is only removed.
		/// </summary>
		public void SetAssetBundle(string assetPath, string bundlePath) {

			if (string.IsNullOrEmpty(bundlePath) || bundles.ContainsKey(bundlePath)) {
				//нет бандла или он уже существует
			}
			else {
				//новый бандл
				bundles.Add(bundlePath, new Bundle { path = bundlePath });
			}

			foreach (var bundle in bundles.Values) {
				if (bundle.path == bundlePath) {
					//добавление ассета в бандл, если он принадлежит этому бандлу
					bundle.assets.AddOrSet(assetPath, LoadAsset(assetPath));
				}
				else if (bundle.assets.ContainsKey(assetPath)) {
					//если компонент уже существует в другом бандле, то надо его там удалить
					bundle.assets.Remove(assetPath);
				}
			}
		}
		
		/// <summary>
		/// Drops manifest records whose path is not a bundle key. It then appends a record, with
		/// default size and hash and a copy of the dependency list, for each bundle not yet listed.
		/// </summary>
		public void UpdateManifest(ABManifest manifest) {
			var usedBundles = bundles.Keys.ToList();
			manifest.RemoveUnused(usedBundles);

			var addedBundles = new HashSet<string>(manifest.bundles.Select(b => b.path));

			//Добавление новых бандлов в манифест
			foreach (var bundle in bundles.Values) {
				if (!addedBundles.Contains(bundle.path)) {
					manifest.bundles.Add(new ABManifest.Bundle {
						path               = bundle.path,
						bundleDependencies = new List<string>(bundle.bundleDependencies)
					});
				}
			}
		}
	}
}
