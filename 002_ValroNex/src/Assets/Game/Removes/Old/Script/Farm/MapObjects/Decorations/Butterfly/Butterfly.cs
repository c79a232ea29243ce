/*
 * Wraps the first ParticleSystem among its children, found once in Awake, so Show starts that
 * effect and Hide stops it.
 */
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Decorations.Butterflies
{
    public class Butterfly : BaseMonoBehaviour
    {
        private ParticleSystem particle;

		void Awake ()
		{
		    particle = GetComponentInChildren<ParticleSystem>();
		}
	
		public void Show()
		{
		    particle.Play();
		}

	    public void Hide()
	    {
            particle.Stop();
        }
    }
}
