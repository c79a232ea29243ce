/*
 * Provides debug save snapshots and an on-screen frame rate display. DebugStorageController copies
 * the persistent storage.db into SaveDumps/saveDump plus the saga's current proceed level. It can
 * later copy a snapshot back over storage.db, stop the core and load the start scene. FPSCounter
 * is a self-deduplicating behaviour that counts frames in Update and turns the count into frames
 * per second once a second in a coroutine. It draws that value at the top centre of the screen
 * only when the loaded app config has developer mode on.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Discord;
using UnityDI;
using ValroNex;
using ValroNex.Common;
using ValroNex.Saga;
using ValroNex.UI;

namespace ValroNex
{
	[InjectableObject(InjectableScope.DebugStateScope)]
	public class DebugStorageController
	{
		[Dependency] protected SagaInfo 		sagaInfo;
		[Dependency] protected LocalStorage 	storage;
		[Dependency] protected Core				core;

		public void DumpSave ()
		{
			string resetFolder = string.Format("{0}/SaveDumps/", Application.persistentDataPath);
			string filePath = Application.persistentDataPath + "/storage.db";
			// Dump names carry only the level, so a later dump at the same level replaces the
			// earlier one.
			string dumpPath = string.Format("{0}/SaveDumps/saveDump{1}", Application.persistentDataPath, sagaInfo.ProceedLevel);

			// create directory to save saveDumps
			if (!Directory.Exists(resetFolder))
				Directory.CreateDirectory(resetFolder);

			// No dump is made while storage.db does not exist yet.
			if (File.Exists(filePath))
			{				
				storage.Save(true); // save current state
				
				// delete save dump with same number
				if (File.Exists(dumpPath))
					File.Delete(dumpPath);

				// The copy runs after the save, so the snapshot holds the state that was just
				// written.
				File.Copy(filePath, dumpPath);
			}
		}

		public bool ResetSaveToLevel (int level)
		{						
			if (HasSaveForLevel (level))
			{
				string dumpPath = string.Format("{0}/SaveDumps/saveDump{1}", Application.persistentDataPath, level);
				string filePath = Application.persistentDataPath + "/storage.db";

				if (File.Exists (filePath)) 
					File.Delete (filePath);		

				// File.Copy without overwrite would fail if storage.db were still there, which is
				// why it is deleted first.
				File.Copy(dumpPath, filePath);

				// The core is stopped before the start scene loads asynchronously, and the method
				// returns true without waiting for the load.
				Core.StopAndDestroyAndDestroyStorageIfYouWant(false);

				SceneManager.LoadSceneAsync("StartScene");					

				return true;
			}
			else
			{
				// Returns false and changes no file when no dump exists for that level.
				return false;
			}
		}

		public bool HasSaveForLevel (int level)
		{	
			string dumpPath = string.Format("{0}/SaveDumps/saveDump{1}", Application.persistentDataPath, level);
			return File.Exists(dumpPath);			
		}
	}

	public class FPSCounter : MonoBehaviour
	{
        int framesCounter;
        float startTime;
        float fpsValue;

        private Rect textRect;
        private Rect shadowRect;
        private GUIStyle textGUIStyle;
        private GUIStyle shadowGUIStyle;

        /// <summary>
        /// This flag is static and shared by all instances: the first FPSCounter keeps itself
        /// across scene loads, and any later one destroys itself.
        /// </summary>
        private static bool fpsCoutnerCreated = false;
        private bool fpsCounterEnabled;

        private void Awake()
        {            
            var currentId = PlatformRemoteService.CurrentTargetId;
            // Picks the per-target config resource when a target id is set, so id 3 loads
            // config_3; otherwise the plain config is loaded.
            string config = currentId == null ? "config" : $"config_{currentId}";
            var appConfig = Resources.Load<ValroNex.App.Config>(config);
            fpsCounterEnabled = appConfig.developerMode;

            if (!fpsCoutnerCreated)
            {
                StartCoroutine(Counter());
                DontDestroyOnLoad(gameObject);

                fpsCoutnerCreated = true;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Init()
        {
            textGUIStyle = new GUIStyle(GUI.skin.label);
            shadowGUIStyle = new GUIStyle(GUI.skin.label);

            textGUIStyle.alignment = TextAnchor.MiddleCenter;
            shadowGUIStyle.alignment = TextAnchor.MiddleCenter;

            var gameSize = CameraUtils.GetGameSize();
            // Text height is 7.5% of the smaller game dimension. For 1920x1080 that is 81, which
            // gives a label 162 wide starting at x 879 and a font size of 60.
            float textSize = Mathf.Min(gameSize.x * 0.075f, gameSize.y * 0.075f);

            float textPosX = gameSize.x / 2f - textSize;

            textRect = new Rect(textPosX, 0, textSize * 2f, textSize);
            // The shadow is the same label shifted 2 pixels right and down, and it is drawn first
            // so the white text sits on top.
            shadowRect = new Rect(textPosX + 2, 2, textSize * 2f, textSize);

            textGUIStyle.fontSize = Mathf.FloorToInt(textSize * 0.75f);
            textGUIStyle.normal.textColor = Color.white;
            shadowGUIStyle.fontSize = Mathf.FloorToInt(textSize * 0.75f);
            shadowGUIStyle.normal.textColor = Color.black;
        }

        void Update()
        {
            framesCounter++;
        }

        IEnumerator Counter()
        {
            while (true)
            {
                float timePassed = UnityEngine.Time.unscaledTime - startTime;
                // Frames counted since the last pass are divided by the unscaled seconds elapsed,
                // so 58 frames over 1.0 s gives 58.00. Unscaled time keeps timeScale changes out
                // of the reading.
                fpsValue = framesCounter / timePassed;

                // Start over
                framesCounter = 0;
                startTime = UnityEngine.Time.unscaledTime;

                // Wait
                yield return new WaitForSeconds(1f);
            }
        }

        private void OnGUI()
        {
            if (!fpsCounterEnabled)
                return;

            // Styles are built lazily here because GUI.skin is usable only inside OnGUI.
            if (textGUIStyle == null)
                Init();

            GUI.Label(shadowRect, $"{fpsValue:F2}", shadowGUIStyle);
            GUI.Label(textRect, $"{fpsValue:F2}", textGUIStyle);
        }
	}
}
