/*
 * Groups meshes under a named scene object and merges them into combined meshes that render with
 * one material. Register places each mesh in a SubBatch whose running vertex total stays under
 * 65000, and opens a new child SubBatch object when none has room. Nothing is drawn until Bake
 * merges each SubBatch's recorded meshes, with their matrices applied, into a fresh mesh on its
 * MeshFilter. Clear destroys every SubBatch object and forgets them, so later registrations start
 * again from index 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValroNex.Farm
{
	public class Batch
	{

		private GameObject container;
		private string name;
		private Material material;

		/// <summary>
		/// Keyed by sub-batch index; keys run 0, 1, 2 and so on, because each new key takes the
		/// current Count and entries are only ever removed all at once.
		/// </summary>
		Dictionary<int, SubBatch> subBatches = new Dictionary<int, SubBatch>();

		public Batch(GameObject parent, string name, Material material)
		{
			this.name = name;
			this.container = new GameObject();
			this.material = material;
			this.container.transform.SetParent(parent.transform);
			this.container.name = name;
		}

		public string Name {
			get { return name; }
		}

		public void Bake()
		{
			foreach (int index in subBatches.Keys) {
				subBatches[index].Bake();
			}
		}

		public void Register(Mesh mesh, Matrix4x4 transform)
		{
			if (mesh != null) {

				// Takes the first sub-batch met while iterating that can still fit the mesh. For
				// example, one holding 60000 vertices rejects a 6000-vertex mesh because 66000 is
				// not below 65000, and a new sub-batch is opened for it.
				int subBatchIndex = -1;
				foreach(var index in subBatches.Keys)
				{
					if(subBatchIndex == -1)
					{
						if(subBatches[index].VertexCount + mesh.vertexCount < 65000)
						{
							subBatchIndex = index;
						}
					}
				}

				if(subBatchIndex == -1)
				{
					int index = subBatches.Count;
					subBatches.Add(index, new SubBatch(container, index, material));
					subBatchIndex = index;
				}

				BatchInfo info = new BatchInfo();
				info.mesh = mesh;
				info.subBatchIndex = subBatchIndex;
				info.transform = transform;

				subBatches[subBatchIndex].Register(info);
			}
		}

		internal void Clear()
		{
			foreach (int index in subBatches.Keys) {
				subBatches [index].Clear ();
			}

			subBatches.Clear ();
		}

		public class BatchInfo
		{
			public Mesh mesh;
			public Matrix4x4 transform;
			public int subBatchIndex;
		}

		public class SubBatch
		{
			GameObject container;

			List<BatchInfo> infos = new List<BatchInfo>();

			int _vertexCount = 0;

			public SubBatch(GameObject parent, int index, Material material)
			{
				this.container = new GameObject();
				this.container.AddComponent<MeshFilter>();
				var renderer = this.container.AddComponent<MeshRenderer>();
				renderer.material = material;
				container.transform.SetParent(parent.transform);
				container.name = string.Format("subbatch_{0}", index);
			}

			public int VertexCount {
				get { return _vertexCount; }
			}

			public void Bake()
			{
				List<CombineInstance> combine = new List<CombineInstance>();
				foreach (BatchInfo info in infos) {
					if (info != null) {
						CombineInstance instance = new CombineInstance();
						instance.mesh = info.mesh;
						instance.subMeshIndex = 0; // always 0
						instance.transform = info.transform;
						combine.Add(instance);
					}
				}

				Mesh result = new Mesh();
				result.CombineMeshes(combine.ToArray(), true, true);
				this.container.GetComponent<MeshFilter>().sharedMesh = result;
			}

			public void Register(BatchInfo info)
			{
				infos.Add(info);
				_vertexCount += info.mesh.vertexCount;
			}

			public void Unregister(BatchInfo info)
			{
				infos.Remove(info);
				_vertexCount -= info.mesh.vertexCount;
			}

			internal void Clear()
			{
				GameObject.Destroy(container);
			}
		}
	}
}
