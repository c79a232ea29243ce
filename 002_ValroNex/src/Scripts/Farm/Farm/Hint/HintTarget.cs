/*
 * Pairs a scene transform with its hint type; both are set only by the constructor.
 */
using UnityEngine;

namespace ValroNex.Farm.Hint {

	public class HintTarget {

		public HintTarget(Transform target, HintType type) {

			TargetTransform = target;
			TargetType = type;
		}

		public Transform TargetTransform { get; private set; }

		public HintType TargetType { get; private set; }
	}
}
