/*
 * Each frame, renders an outline mask into a screen-sized texture that the post effect reads as
 * _Mask. The post effect is turned off while the camera draws into the texture. The first
 * replacement shader is drawn, then blurred twice through a temporary texture. The second shader
 * is drawn on top before the screen target and the effect are restored.
 */
using UnityEngine;

public class OutlineCamera : MonoBehaviour
{
	public RenderTexture targetTexture;
	[SerializeField] private Shader replacementShader;
	[SerializeField] private Shader replacementShader2;
	[SerializeField] private Material blurMaterial;
	[SerializeField] private Color color;
	[SerializeField] private float displacement;
	
	private Camera camera;
	private void Awake ()
	{
		Vector2 targetSize = ValroNex.CameraUtils.GetGameSize();
		// Sized once here, so later changes to the game size do not resize the mask.
		targetTexture = new RenderTexture((int)targetSize.x, (int)targetSize.y, 0);
		targetTexture.Create();
		
		camera = GetComponent<Camera>();

		GetComponent<OutlinePostEffect>().MaskMaterial.SetTexture("_Mask", targetTexture);
		Shader.SetGlobalTexture("_Mask", targetTexture);
		
	}

	private void Regenerate()
	{
		Shader.SetGlobalColor("_BaseColor", color);
		Shader.SetGlobalFloat("_Displacement", displacement);
		GetComponent<OutlinePostEffect>().enabled = false;
		camera.targetTexture = targetTexture;
		camera.RenderWithShader(replacementShader, null);
		RenderTexture tmp = RenderTexture.GetTemporary(targetTexture.width, targetTexture.height);
				
		Graphics.Blit(targetTexture, tmp, blurMaterial);
		Graphics.Blit(tmp, targetTexture, blurMaterial);
		RenderTexture.ReleaseTemporary(tmp);
		
		// Keeps the blurred mask so the second pass draws over it.
		camera.clearFlags = CameraClearFlags.Nothing;
		camera.RenderWithShader(replacementShader2, null);
		camera.clearFlags = CameraClearFlags.SolidColor;
		
		camera.targetTexture = null;
		GetComponent<OutlinePostEffect>().enabled = true;
	}

	private void Update()
	{
		Regenerate();
	}

	private void OnDestroy()
	{
		if (targetTexture != null)
		{
			targetTexture.Release();
			Destroy(targetTexture);
		}
	}
}
