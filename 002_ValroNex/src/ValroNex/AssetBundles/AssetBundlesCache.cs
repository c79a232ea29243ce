/*
 * Keeps a copy of asset bundles under the persistent data folder, seeded from bundles packed into
 * streaming assets, and tracks them in a manifest file saved next to them. Init must run first. It
 * reads both manifests, keeps the newer one for the cache, deletes cached files whose size
 * disagrees with the manifest, checks free space and copies missing packed bundles. After that,
 * the public methods read or update the in-memory cache manifest and write it back to disk after
 * each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Discord;
using ValroNex.Common;
using UnityEngine;

namespace ValroNex.AssetBundles
{
	public class AssetBundlesCache
	{
		const string ManifestFile = "manifest.json";

		public ABManifest Manifest { get; private set; }

		public ABManifest StreamingManifest { get; private set; }


		static string FullAssetBundlesPath {
			get {
				return Application.persistentDataPath + "/AssetBundles/";
			}
		}


		static string GetStreamingAssetsPath(string localPath) {
			return Application.streamingAssetsPath + "/" + localPath;
		}


		static string GetCachedAssetsPath(string bundlePath) {
			return FullAssetBundlesPath + bundlePath;
		}


		/// <summary>
		/// Callers pass full file paths, so the text before the last '/' is the folder to create.
		/// </summary>
		static void CreateFolderIfNotExist(string asset) {
			var folderPath = asset.Substring(0, asset.LastIndexOf("/", StringComparison.Ordinal));
			if (!Directory.Exists(folderPath)) {
				Directory.CreateDirectory(folderPath);
			}
		}


		/// <summary>
		/// On a read failure it reports PackedAssetsBroken and leaves both manifests unset, which
		/// Init checks before going on.
		/// </summary>
		IEnumerator ReadManifests(Action<AssetBundleError> onComplete)
	    {
            string cacheManifestPath = GetCachedAssetsPath(ManifestFile);
            string streamManifestPath = GetStreamingAssetsPath(ManifestFile); 

            CreateFolderIfNotExist(cacheManifestPath);
            {
                string streamingManifestText;
                // Where streaming assets sit behind a URL (a path containing "://"), they are read
                // with WWW instead of the file system.
                if (streamManifestPath.Contains("://")) //from streaming assets via www
                {
                    var request = new WWW(streamManifestPath);
                    yield return request;

                    if (!string.IsNullOrEmpty(request.error))
                    {
                        onComplete(AssetBundleError.PackedAssetsBroken);
                        Debug.Log("Cannot load local manifest from assets via www request!");
                        request.Dispose();
                        yield break;
                    }

                    streamingManifestText = request.text;
                    request.Dispose();
                }
                else //streaming assets via file access
                {
                    if (!File.Exists(streamManifestPath))
                    {
                        onComplete(AssetBundleError.PackedAssetsBroken);
                        Debug.Log("Cannot load local manifest from assets file not exist!");
                        yield break;
                    }
                    streamingManifestText = File.ReadAllText(streamManifestPath);
                }


                StreamingManifest = ABManifest.LoadFromJson(streamingManifestText);

                if (File.Exists(cacheManifestPath))
                {
                    ABManifest cacheManifest = ABManifest.LoadFromJson(File.ReadAllText(cacheManifestPath));
                    // A negative result means the cached manifest is older, so it is deleted and
                    // replaced by the packed one below.
                    int verisonCompare = Tools.CompareVersions(cacheManifest, StreamingManifest, 3);

                    if (verisonCompare < 0)
                    {
                        File.Delete(cacheManifestPath);
                    }
                }

                // Runs after the possible delete, so a missing or outdated cache manifest becomes
                // an exact copy of the packed text.
                if (!File.Exists(cacheManifestPath))
                {
                    File.WriteAllText(cacheManifestPath, streamingManifestText);
                }
            }

            Manifest = ABManifest.LoadFromJson(File.ReadAllText(cacheManifestPath));
	    }


		/// <summary>
		/// Writes the file, then replaces any manifest record with this path by the given one, and
		/// saves the manifest to disk.
		/// </summary>
		void SaveBundleToTheCache(string path, ABManifest.Bundle bundle, byte[] bytes)
        {
			File.WriteAllBytes(path, bytes);
			Manifest.bundles.RemoveAll(b => b.path == bundle.path);
			Manifest.bundles.Add(bundle);
			SaveManifest();
		}


		/// <summary>
		/// Copies one packed bundle into the cache. A direct file read is saved without a size
		/// check. A WWW download must match the record's fileSize exactly; otherwise nothing is
		/// written and PackedAssetsBroken is reported.
		/// </summary>
		IEnumerator LoadBundleToCache(ABManifest.Bundle bundle, Action<AssetBundleError> onComplete) {
			string streamingPath = GetStreamingAssetsPath(bundle.path);
			string cachePath     = GetCachedAssetsPath(bundle.path);

			CreateFolderIfNotExist(cachePath);

		    if (!streamingPath.Contains("://")) {
		        SaveBundleToTheCache(cachePath, bundle, File.ReadAllBytes(streamingPath));
                yield break;
		    }


            var bundleRequest = new WWW(streamingPath);
			yield return bundleRequest;

			if (string.IsNullOrEmpty(bundleRequest.error) && bundleRequest.bytes.Length == bundle.fileSize) {
				SaveBundleToTheCache(cachePath, bundle, bundleRequest.bytes);
			}
			else {
				Log.Warning("Packed bundle not found: {0}", bundle.path);
				onComplete(AssetBundleError.PackedAssetsBroken);
			}

			bundleRequest.Dispose();
		}


		/// <summary>
		/// The callback gets exactly one final report: PackedAssetsBroken, InsufficientSpace or
		/// NoError. After a manifest failure the coroutine stops right after ReadManifests has
		/// reported.
		/// </summary>
		public IEnumerator Init(Action<AssetBundleError> onComplete) {
			yield return ReadManifests(onComplete);

			if (Manifest == null || StreamingManifest == null) {
				yield break;
			}

			int spaceNeeded = 0;
			foreach (var bundle in Manifest.bundles) {
				// Records without a path fall back to their key as the file name.
				var fullPath = GetCachedAssetsPath(bundle.path == null ? bundle.key : bundle.path);

				if (File.Exists(fullPath)) {
					// A file whose length differs from fileSize is deleted and counted as still
					// needed.
					if (new FileInfo(fullPath).Length == bundle.fileSize) {
						continue;
					}
					
					File.Delete(fullPath);
				}

				// Sizes are summed in whole megabytes. For example, missing bundles of 3 MB and
				// 2.5 MB add 3 + 2 = 5, and one of 0.5 MB adds 0.
				spaceNeeded += bundle.FileSizeInMegabytes;
			}
			
			var freeSpace = PlatformRemoteService.GetFreeDiskSpace();
			// Equality also counts as insufficient: need 5 with free 5 fails.
			if(freeSpace <= spaceNeeded) {
				onComplete(AssetBundleError.InsufficientSpace);
				yield break;
			}

			// The query is lazy, so each file's existence is checked only when enumeration reaches
			// it, after earlier copies are done.
			var bundlesToLoad = StreamingManifest.bundles.Where(b => b.packedToBuild).Where(b => !File.Exists(GetCachedAssetsPath(b.path)));

			bool loadFailed = false;
			foreach (var bundle in bundlesToLoad) {
				// The lambda runs only on failure, so the flag ends the loop at the first broken
				// bundle.
				yield return LoadBundleToCache(bundle, e => { loadFailed = true; onComplete(e); });
				if (loadFailed) {
					yield break;
				}
			}

			onComplete(AssetBundleError.NoError);
		}
		
		public void SetManifestVersion(string version) {
			Manifest.version = version;
			SaveManifest();
		}
		
		/// <summary>
		/// Without a hash, only the manifest record and the file's presence count. With a hash, the
		/// hash must match too, and so must the file length, unless fileSize is -1.
		/// </summary>
		public bool HasBundleInCache(string path, string hash = null) {
			var bundleInManifest = Manifest.bundles.Find(b => b.path == path);
			if(bundleInManifest == null) return false;

			var cachedPath     = GetCachedAssetsPath(path);
			bool fileExists    = File.Exists(cachedPath);
			bool isValidBundle  = false;

			if(fileExists) {
				isValidBundle = (bundleInManifest.fileSize == -1 || new FileInfo(cachedPath).Length == bundleInManifest.fileSize);
			}

			if(string.IsNullOrEmpty(hash)) return fileExists;

			return fileExists && bundleInManifest.hashKey == hash && isValidBundle;
		}

		/// <summary>
		/// Registers a cache file that has already been written. A new path gets a non-packed
		/// record at level 1 with the file's current length. An existing record only gets the new
		/// hash and length.
		/// </summary>
		public void SaveAssetBundleToCache(string path, string key, string hashKey) {
			var cachedPath = GetCachedAssetsPath(path);

			if (!File.Exists(cachedPath)) {
				Log.Warning("Trying to save broken asset bundle {0} to cache!", path);
				return;
			}

		    var file = new FileInfo(cachedPath);
			var existingBundle = Manifest.bundles.Find(b => b.path == path);

			if (existingBundle == null) {
				Manifest.bundles.Add(new ABManifest.Bundle {
					key                = key,
					path               = path,
					hashKey            = hashKey,
					sagaLevel          = 1,
					packedToBuild      = false,
					bundleDependencies = new List<string>(),
					fileSize           = file.Length
				});
			}
			else {
				existingBundle.hashKey  = hashKey;
			    existingBundle.fileSize = file.Length;
			}

			SaveManifest();
		}


	    void SaveManifest() {
			// Does nothing until Init has loaded Manifest.
			if (Manifest == null) return;

			var json = Manifest.ToJson();
			File.WriteAllText(GetCachedAssetsPath(ManifestFile), json);
		}
	}
}
