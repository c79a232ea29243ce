/*
 * Delegates for scan progress and scan callbacks, plus graph debug and update threading enums.
 */
using System;

namespace Pathfinding
{
	public delegate void OnScanStatus(Progress progress);

	public delegate void OnScanDelegate(AstarPath script);

	public enum GraphDebugMode
	{
		Areas,
		G,
		H,
		F,
		Penalty,
		Connections,
		Tags
	}

	public enum GraphUpdateThreading
	{
		UnityThread,
		SeparateThread,
		UnityInit,
		UnityPost = 4,
		/// <summary>
		/// 3 equals SeparateThread (1) combined bitwise with UnityInit (2).
		/// </summary>
		SeparateAndUnityInit = 3
	}
}
