/*
 * A queued field animation that moves one chip between two positions by handing the move to the
 * owning animation queue.
 */
using System.Collections;
using UnityEngine;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Field.Animations {
public class MoveChip : FieldAnimation {

	BaseChip chip;
	Vector2 from, to;

	public MoveChip(FieldAnimationQueue queue, BaseChip chip, Vector2 from, Vector2 to, Duration time)
	: base(queue, time) {
		this.chip = chip;
		this.from = from;
		this.to = to;
	}

	override protected IEnumerable DuringCoroutine() {
		yield return 0;
		// The move is issued after the first yield and lasts Time[1], the duration entry at index
		// 1.
		Queue.MoveChip(chip, from, to, Time[1]);
		yield return 1;
		yield return 2;
	}
}
}
