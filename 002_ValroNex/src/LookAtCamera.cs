/*
 * Each LateUpdate turns the object to face along the main camera's forward direction, looking up
 * Camera.main until one is found.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private Camera mainCamera;

	private void LateUpdate()
	{
		if (mainCamera == null)
		{
			mainCamera = Camera.main;
		}
		base.transform.LookAt(base.transform.position + mainCamera.transform.forward * 10000f);
	}
}
