/*
 * Holds a share link and a developer switch as an editor-created asset and adds itself to the
 * dependency container.
 */
using UnityEngine;
using UnityDI;

namespace ValroNex.App
{
	[CreateAssetMenu( fileName = "config", menuName = "ValroNex/App/Config", order = 1)]
	public class Config : Discord.Config
	{

		[SerializeField]
		public string facebookShareUrl;

		[SerializeField]
		public bool developerMode;
		
		public override void RegisterIn (Container diContainer)
		{
			base.RegisterIn (diContainer);

			// Registers this asset instance itself, after the base registrations, so any class can
			// receive these settings by injection.
			diContainer.RegisterInstance( this );
		}
	}
}
