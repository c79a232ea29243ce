/*
 * Keys for integer trigger parameters, passed to GetIntParameter. Members carry explicit integers,
 * so reordering or adding members keeps existing values; a new member needs an unused value, or it
 * compares equal to another.
 */
namespace ValroNex.Triggers
{
	public enum TriggerIntParameters
	{
		money = 275824074,
		saga_level = 230816330,
		cheapest_blocker_price = 1023083388,
		cheapest_blocker_animals_count = 1010710183,
		time_since_last_interaction = 998288777,
		wishes_ready_to_fulfill = 723844816,
		wishes_to_not_fulfill = 1136722622,
		cheapest_animal = 1327560748,
		buy_animal_reminder_level = 48655472,
		clear_blocker_reminder_level = 16792461,
		match3_lives = 232687363,
		last_session_day_of_year = 1173870386,
		cheapest_upgrade_price = 1958956792,
		cheapest_upgrade_level = 1956632504,
		farm_animals_count = 113940539,
		last_dog_meeting_anim = 1153398599,
		sessions_count = 247285606,
		new_animal_messages_count = 448804823,
		farm_visits_count = 1592342731,
		event_snow_adventure_level = 628508616
	}
}
