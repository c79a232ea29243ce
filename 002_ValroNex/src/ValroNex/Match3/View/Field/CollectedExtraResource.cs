/*
 * A collected resource moving between two points with given durations, started, shaken and
 * finished.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CollectedExtraResource
	{
		void Init(Vector2 start, Vector2 end, float[] durations);
		void Start();
		void Shake();
		void Finish();
		GameObject GameObject { get; }
	}
}
