/*
 * On every render event, draws the mesh again, 10 units further along z, on layer 1 for the main
 * camera.
 */
using UnityEngine;

public class OutlinedObject : MonoBehaviour
{
	public Material material;
	private Mesh mesh;
	
	void Awake ()
	{
		mesh = GetComponent<MeshFilter>().mesh;
	}

	void OnRenderObject()
	{
		Graphics.DrawMesh(mesh, transform.position + new Vector3(0, 0f, 10), transform.rotation, material, 1, Camera.main);
	}
}
