/*
 * Empty class marked injectable; it has no state or behaviour.
 */
using ValroNex.Extensions;

namespace ValroNex.User {

	[Discord.InjectableObject]
	class HeartsGenerator {}
	
}
