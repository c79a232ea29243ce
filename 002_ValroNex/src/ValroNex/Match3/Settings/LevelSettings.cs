/*
 * Level asset holding a single stage, exposed directly and as a one-element Stages array that
 * OnEnable rebuilds. Each save callback writes the current local time to saveData as a string.
 */
using System;

using UnityEngine;

using ValroNex.Utils;

namespace ValroNex.Match3.Settings {
	[CreateAssetMenu(fileName = "Level", menuName = "ValroNex/Match3/Saga/Level Settings", order = 0)]
	public class LevelSettings : BaseScriptableObject, ISaveAssetCallbackReceiver {

		public string saveData;

		[SerializeField]
		private StageSettings stage1 = new StageSettings();

		public ReadOnlyArray<Stage> Stages {
			get;
			private set;
		}

		private void OnEnable() {
			Stages = ReadOnlyArray<Stage>.Create(new Stage[] { stage1 });
		}

		public StageSettings Stage {
			get { return stage1; }
		}

		private void RecordSaveTime() {
			saveData = DateTime.Now.ToString();
		}

		public void OnSaveAsset() {
			RecordSaveTime();
		}

	}
}
