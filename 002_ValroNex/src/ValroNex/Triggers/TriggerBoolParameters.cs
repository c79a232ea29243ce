/*
 * Keys for boolean trigger parameters. Every member has an explicit integer value, so reordering
 * or adding members never shifts existing values.
 */
namespace ValroNex.Triggers
{
	public enum TriggerBoolParameters
	{
		is_in_animal_zoom = 218147006,
		is_in_farm = 1991614572,
		is_ready_for_interaction = 418380988,
		reminder_can_be_shown = 306694671,
		dog_in_camera = 436913569,
		last_session_set = 1105696883,
		player_return_reaction_enabled = 646616815,
		ignore_first_new_animal_message = 1097614772,
		defer_new_animal_message = 2100084644,
		is_buy_animal_zoom = 1373227168,
		zoommed_animal_have_wish = 1218019366,
		is_hearts_full = 982458358
	}
}
