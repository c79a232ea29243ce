using System.Collections.Generic;
using UnityEngine;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Settings;

namespace ValroNex.Match3
{
	// A level to play: its number, kind and settings (Resources "Levels/Level<n>"), and the passive
	// boosters chosen for it.
	public class Match3Level
	{
		public const string PathFormat = "Levels/Level{0}";

		public Match3Level(int index, LevelType type = LevelType.Default)
			: this(Resources.Load<LevelSettings>(string.Format(PathFormat, index)), index, type)
		{
		}

		public Match3Level(LevelSettings settings, int index, LevelType type = LevelType.Default)
		{
			Index = index;
			Type = type;
			// A level past the shipped ones is played with the first.
			Settings = settings ?? Resources.Load<LevelSettings>(string.Format(PathFormat, 1));
			SelectedBoosters = new List<BoosterType>();
		}

		public int Index { get; private set; }

		public LevelType Type { get; private set; }

		public LevelSettings Settings { get; private set; }

		public Stage CurrentStage
		{
			get { return Settings.Stage; }
		}

		public List<BoosterType> SelectedBoosters { get; private set; }
	}
}
