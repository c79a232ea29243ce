/*
 * A queued field animation that shows the level-complete message through the injected UI
 * controller, then yields a single step back to the queue.
 */
using System.Collections;
using Discord;
using ValroNex;
using ValroNex.AnimationQueue;
using ValroNex.Match3.View.UI;
using UnityDI;

namespace ValroNex.Match3.View.Field.Animations {

public class LevelComplete : FieldAnimation {

	[Dependency]
	Reference<Match3UIController> uiController;

	Match3UIController UIController { get { return uiController.Value; } }

	public LevelComplete(FieldAnimationQueue queue, Duration time) : base(queue, time) {
		// BuildUp fills the [Dependency] reference here, so UIController can be read by the time
		// the queue runs DuringCoroutine.
		Core.BuildUp(this);
	}

	override protected IEnumerable DuringCoroutine() {
		UIController.ShowLevelCompleteMessage();
		yield return 0;
	}
}
}
