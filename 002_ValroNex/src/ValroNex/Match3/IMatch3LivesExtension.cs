/*
 * Adds IsLivesFull, which is true only when Lives equals MaxLives exactly.
 */
namespace ValroNex.Match3 {

	public static class IMatch3LivesExtension {
		public static bool IsLivesFull(this IMatch3Lives liveHandler) {
			return liveHandler.Lives == liveHandler.MaxLives;
		}
	}

}
