/*
 * Unity component whose Start and Update callbacks are empty; it adds no behaviour.
 */
using UnityEngine;

public class AssetBundleManagerBehaviour : MonoBehaviour {
	private void Start() {
	}

	private void Update() {
	}
}
