/*
 * Keys for string trigger parameters, read through GetStringValue; each member has an explicit
 * integer value.
 */
namespace ValroNex.Triggers
{
	public enum TriggerStringParameters
	{
		selected_animal = 1188744361,
		cheapest_blocker_type = 990115849,
		interaction_type = 1238115426,
		interaction_resource = 1241647012,
		last_session_time = 1521302976,
		cheapest_upgrade_type = 2118796588,
		last_daily_bonus_take_time = 332400783,
		player_location = 1518639150
	}
}
