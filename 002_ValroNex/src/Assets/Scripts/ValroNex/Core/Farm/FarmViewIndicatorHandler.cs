/*
 * Toggles and refreshes the indicators over farm animals, namely bubbles, popups, ready markers,
 * names for photos and wish indicators, each switched by a bool.
 */
namespace ValroNex.Farm
{
	public interface FarmViewIndicatorsHandler : FarmViewActivatedBehaviour
	{
		/// <summary>
		/// Bubbles have two separate switches, this one for enabled and SetAnimalBubblesVisible for
		/// visible.
		/// </summary>
		void SetAnimalBubblesEnabled( bool v );

		void SetAnimalPopupsEnabled( bool enabled );
		void SetAnimalReadyIndicatorEnabled( bool enabled );
		void SetVisibleNameAnimalsForPhoto( bool enabled );
		void SetAnimalBubblesVisible( bool enabled );

		void UpdateAnimalIndicators();
		void UpdateWishIndicators();

		void HideNewAnimalPopup();
		void HideWishIndicators();
	}
}
