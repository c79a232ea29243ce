/*
 * Plays every particle system listed in fxList whenever PlayFX is called.
 */
using UnityEngine;

public class FxBackMatch3 : MonoBehaviour
{
	[SerializeField]
	ParticleSystem[] fxList;

	public void PlayFX()
	{
		foreach(var fx in fxList)
			fx.Play();
	}
}
