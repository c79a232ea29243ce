/*
 * Owns named mesh batches under one root object that survives scene loads, and clears them on
 * every scene load that the injected core reports. Callers must create a batch by key before they
 * register meshes under that key; Bake then rebuilds only the batches that received registrations.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityDI;
using Discord;

namespace ValroNex.Farm
{
	public class ManualBatcher : IDependent
	{
		[Dependency]
		protected Core core;

		private GameObject container;
		private Dictionary<string, Batch> _batches = new Dictionary<string, Batch>();
		/// <summary>
		/// Emptied only by Clear, so each Bake call rebakes every key registered since the last
		/// scene load.
		/// </summary>
		private HashSet<string> _batchesToRebake = new HashSet<string>();

		public ManualBatcher()
		{
		}

		private void OnSceneLoaded()
		{
			Clear();
		}

		private void Clear()
		{
			Tools.DestroyAllChildren(container);
			_batches.Clear();
			_batchesToRebake.Clear();
		}

		public void CreateBatch(string batchKey, Material material)
		{			
			// Dictionary.Add throws if the key already exists.
			_batches.Add(batchKey, new Batch(container, batchKey, material));
		}

		public void Register(Mesh mesh, Matrix4x4 transform, string batchKey)
		{
			if(_batches.ContainsKey(batchKey) == false)
			{
				Log.Warning("There are no batch with key {0}, create it with CreateBatch() method", batchKey);
				return;
			}
			_batches[batchKey].Register(mesh, transform);
			_batchesToRebake.Add(batchKey);
		}

		public void Bake()
		{
			foreach(string key in _batchesToRebake)
			{
				_batches[key].Bake();
			}
		}

		internal void ClearBatch (string batchKey)
		{
			if(_batches.ContainsKey(batchKey) == false)
			{
				return;
			}
			_batches[batchKey].Clear();
		}

		public void OnInjected()
		{
			container = new GameObject();
			container.name = "[BATCHER]";
			GameObject.DontDestroyOnLoad(container);

			core.onSceneLoaded += OnSceneLoaded;
		}

	}
}
