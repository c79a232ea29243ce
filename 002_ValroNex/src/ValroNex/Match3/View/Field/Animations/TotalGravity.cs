/*
 * Builds gravity indicators over the field's lines. For each usable line it takes a view from the
 * queue, places it just above the first node, and calls MoveTo for every following node in order.
 * Each view shows or hides depending on whether the node it moves from holds a chip, and goes back
 * to the pool when it completes. The optional onComplete callback is shared by all views; if no
 * line qualifies, no view is made and it never runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Discord;
using ValroNex;
using ValroNex.AnimationQueue;
using UnityDI;
using UnityEngine;
using ValroNex.Extensions;

namespace ValroNex.Match3.View.Field.Animations {

public class TotalGravity : FieldAnimation {

	[Dependency]
	LineView[] lines;

	Action onComplete;

	public TotalGravity(FieldAnimationQueue queue, LineView[] lines, Duration time, Action onComplete = null)
	: base(queue, time) {
		this.lines = lines;
		this.onComplete = onComplete;
	}

	override protected IEnumerable DuringCoroutine() {
		float offset = 0.3f;
		for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++) {
			if (lines[lineIndex].IsEmpty())
				continue;
			// Empty lines, and lines whose first element is invalid, get no indicator.
			if (lines[lineIndex].ElementIsInvalid(0))
				continue;

			var view = Queue.GetGravityView(lines[lineIndex].ElementAt(0).position + offset * Vector3.up);
			// Clearing onComplete after its first call means it runs once for the whole animation,
			// not once per line.
			view.OnComplete += () => {
				Queue.PutOntoPool(view.GameObject);
				if (onComplete != null) {
					onComplete();
					onComplete = null;
				}
			};
			// Each step goes from node i-1 to node i. An invalid node stops this line's path at
			// the last valid node.
			for (int i = 1; i < lines[lineIndex].Count; i++) {
				if (lines[lineIndex].ElementIsInvalid(i)) {
					UnityEngine.Debug.LogFormat("{0} node is invalid", i);
					break;
				}

				var currentNode = lines[lineIndex].ElementAt(i);
				var prevNode = lines[lineIndex].ElementAt(i -1);
				Action<LineNodeView> onStartMoving = (node) => {
					if (node.hasChip)
						view.Show();
					else
						view.Hide();
				};
				view.MoveTo(GetNextPosition(prevNode.position, currentNode.position, offset), 
					Time.Duration, () => onStartMoving(prevNode));

				// After the last node the view takes one more step in the same direction and stops
				// twice the offset short. Example: prev (0,1) and last (0,0) give a target of
				// (0,-1), moving down, so it ends at (0,-0.4).
				if (lines[lineIndex].IndexIsLast(i)) {
					var direction = (currentNode.position - prevNode.position);
					view.MoveTo(GetNextPosition(currentNode.position, 
							currentNode.position + direction, 
							2 * offset), 
						Time.Duration, () => onStartMoving(currentNode));
				}
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Pulls the target back toward the start by offset on an axis-aligned step. The (int) cast
	/// turns diagonal components such as 0.707 into 0, so a diagonal step returns the target
	/// unchanged. Example: (0,0) to (0,2) gives (0,1.7).
	/// </summary>
	Vector3 GetNextPosition(Vector3 from, Vector3 to, float offset = 0.3f) {
		var direction = (to - from).normalized;
		if ((int)direction.y ==  1) return to + offset * Vector3.down;
		if ((int)direction.y == -1) return to + offset * Vector3.up;
		if ((int)direction.x ==  1) return to + offset * Vector3.left;
		if ((int)direction.x == -1) return to + offset * Vector3.right;
		return to;
	}
}
}
