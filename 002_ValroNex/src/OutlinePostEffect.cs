/*
 * After opaque geometry renders, passes the camera image through the mask material, whose _Mask
 * texture OutlineCamera sets.
 */
using UnityEngine;

public class OutlinePostEffect : MonoBehaviour
{
	public Material MaskMaterial => maskMaterial;
	[SerializeField] private Material maskMaterial;
	[SerializeField] private Material blurMaterial;
	
	[ImageEffectOpaque]
	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, maskMaterial);
	}
}
