/*
 * Drives a LightOut shader on the attached Image, also in edit mode. It gives the Image its own
 * material and pushes the serialized 0 to 1 value into _LightOut every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
	[ExecuteInEditMode]
	public class UILightout : BaseMonoBehaviour 
	{
		#region Backing Fields

		[SerializeField, Range(0.0f, 1.0f)] private float value;

		[GetComponent(ComponentLocation.Self)]
		private Image image;

		private Material material;

		#endregion
		#region Behaviours

		public void Update()
		{
			if (image == null || material == null)
			{
				ResolveComponents();
				material = new Material(Shader.Find("ValroNex/UI/LightOut"));
				image.material = material;
			}

			material.SetFloat("_LightOut", value);			
		}

		public void OnDisable()
		{
			if (material != null)
			{
				if (image != null && image.material == material)
					image.material = null;
				// Destroy is not allowed outside play mode, so the editor path uses
				// DestroyImmediate.
				if (Application.isPlaying)
					Destroy(material);
				else
					DestroyImmediate(material);
				material = null;
			}
		}

		#endregion
	}
}
