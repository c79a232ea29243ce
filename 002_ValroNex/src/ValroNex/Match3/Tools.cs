/*
 * Static helpers shared across the game: mapping between barn resources and chip types, sorting
 * resources into simple and extra kinds, scene-tree searches and layer changes, angle arithmetic
 * on the ground plane, digit and version-string comparison, and a solid-colour texture maker. The
 * only state is the read-only resource-to-chip table, which ChipTypeToResource searches.
 * ValroNex.Utils.Tools forwards the cell-size query as a plain static call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValroNex.AssetBundles;
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Wishes;

namespace ValroNex
{
	public static class Tools
	{
		/// <summary>
		/// Keyed by Resource with ChipType values, eight pairs; ChipTypeToResource searches it in
		/// reverse.
		/// </summary>
		public static readonly Dictionary<Resource, ChipType> chipTypeToResourceConverter = new Dictionary<Resource, ChipType>
		{
			{ Resource.Apple, ChipType.Red },
			{ Resource.Chamomile, ChipType.Pink },
			{ Resource.Drop, ChipType.Blue },
			{ Resource.Carrot, ChipType.Orange },
			{ Resource.Blueberry, ChipType.Purple },
			{ Resource.Pea, ChipType.Green },
			{ Resource.Secateurs, ChipType.Secateurs },
			{ Resource.Horseshoe, ChipType.HorseShoe },
		};

		/// <summary>
		/// True for seven resources, the first seven keys of the table; Horseshoe, though in the
		/// table, is not counted as simple.
		/// </summary>
		public static bool IsSimpleResource(this Resource resource)
		{
			switch (resource)
			{
				case Resource.Apple:
				case Resource.Chamomile:
				case Resource.Drop:
				case Resource.Carrot:
				case Resource.Blueberry:
				case Resource.Pea:
				case Resource.Secateurs:
					return true;
			}
			return false;
		}

		public static bool IsExtraResource(this Resource resource)
		{
			switch (resource)
			{
				case Resource.Bone:
				case Resource.Comb:
				case Resource.Maracas:
				case Resource.Ball:
				case Resource.Sponge:
				case Resource.Toolbox:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Linear scan of the values where the first matching key wins: ChipType.Blue gives
		/// Resource.Drop, and a type absent from the table gives Resource.Nothing.
		/// </summary>
		public static Resource ChipTypeToResource(ChipType type)
		{
			foreach (var pair in chipTypeToResourceConverter)
			{
				if (pair.Value == type)
					return pair.Key;
			}
			return Resource.Nothing;
		}

		// World distance between the centres of two neighbouring cells.
		public static float GetMatchCellSize(this FieldGrid grid)
		{
			// The two points differ by one column, so with the grid's CellSize of 0.6 and an
			// unscaled container this is 0.6; the container's scale, applied by FieldToWorld,
			// changes it.
			return Vector3.Distance(grid.FieldToWorld(new Point(0, 0)), grid.FieldToWorld(new Point(0, 1)));
		}

		public static Texture2D GenerateTexture(Color color, int width, int height)
		{
			var texture = new Texture2D(width, height);
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					texture.SetPixel(x, y, color);
			// Apply uploads the pixels set above; SetPixel alone only changes the CPU-side copy.
			texture.Apply();
			return texture;
		}

		/// <summary>
		/// Depth-first: each child's name is checked before its own subtree, so the first match in
		/// hierarchy order is returned. The parent itself is never compared, and null comes back
		/// when nothing matches.
		/// </summary>
		public static GameObject FindChildRecursively(GameObject parent, string name)
		{
			foreach (Transform child in parent.transform)
			{
				if (child.name == name)
					return child.gameObject;
				var found = FindChildRecursively(child.gameObject, name);
				if (found != null)
					return found;
			}
			return null;
		}

		public static void DestroyAllChildren(GameObject parent)
		{
			// Object.Destroy takes effect at the end of the frame, so the children stay in the
			// hierarchy and are still found by lookups until then.
			foreach (Transform child in parent.transform)
				UnityEngine.Object.Destroy(child.gameObject);
		}

		public static void SetLayerRecursively(GameObject target, int layer)
		{
			// The target itself is changed first, then every descendant through recursion.
			target.layer = layer;
			foreach (Transform child in target.transform)
				SetLayerRecursively(child.gameObject, layer);
		}

		// Heading of a direction on the ground plane, in degrees.
		public static float Angle(Vector3 direction)
		{
			// Atan2(x, z) measures from +Z toward +X: (0,0,1) gives 0, (1,0,0) gives 90, and
			// (-1,0,0) gives -90, which ClampAngle turns into 270.
			return ClampAngle(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);
		}

		public static float AngleDiff(float from, float to)
		{
			// Shortest signed turn from one heading to the other, within -180..180: from 350 to 10
			// gives 20.
			return Mathf.DeltaAngle(from, to);
		}

		public static float ClampAngle(float angle)
		{
			// % keeps the sign of its input, so negatives are lifted by 360: -90 becomes 270 and
			// 725 becomes 5.
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}

		/// <summary>
		/// Drops trailing zeros and returns the last non-zero digit: 1200 gives 2, -350 gives 5,
		/// and 0 gives 0. Math.Abs throws OverflowException for int.MinValue.
		/// </summary>
		public static int GetLastMeaningDigit(int value)
		{
			value = Math.Abs(value);
			while (value >= 10 && value % 10 == 0)
				value /= 10;
			return value % 10;
		}

		public static int CompareVersions(ABManifest left, ABManifest right, int parts)
		{
			bool differentLength;
			// The differentLength result is dropped; only the order of the first parts numbers is
			// returned.
			return CompareVersions(left.version, right.version, out differentLength, parts);
		}

		// Compares the first parts numbers of two dotted versions: <0, 0 or >0.
		public static int CompareVersions(string left, string right, out bool differentLength, int parts)
		{
			// A part missing on one side counts as 0. With parts 2, "1.2.3" against "1.10"
			// compares 1 with 1, then 2 with 10, giving a negative result with differentLength
			// true.
			var l = left.Split('.');
			var r = right.Split('.');
			differentLength = l.Length != r.Length;
			for (int i = 0; i < parts; i++)
			{
				int a = i < l.Length ? ParseInt(l[i]) : 0;
				int b = i < r.Length ? ParseInt(r[i]) : 0;
				if (a != b)
					return a.CompareTo(b);
			}
			return 0;
		}

		private static int ParseInt(string text)
		{
			int value;
			// TryParse leaves 0 when the text is not a whole number, so such parts compare as 0.
			int.TryParse(text, out value);
			return value;
		}
	}
}

namespace ValroNex.Utils
{
	// The name the tutorials import; the work is done by ValroNex.Tools.
	public static class Tools
	{
		/// <summary>
		/// Plain static form of the extension method, with the same result.
		/// </summary>
		public static float GetMatchCellSize(FieldGrid grid)
		{
			return ValroNex.Tools.GetMatchCellSize(grid);
		}
	}
}
