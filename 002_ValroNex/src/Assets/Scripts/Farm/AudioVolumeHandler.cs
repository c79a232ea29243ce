/*
 * Fades a set of named sounds by how close the camera is to a target. Every LateUpdate it computes
 * one volume and pushes it to each clip key through AudioManager. The volume is zero unless the
 * target is on screen, is not on the InvisibleByCamera layer, and no dialog is open. Keys come
 * from the serialized list, from the Add calls, and from prefixes that AudioManager expands into
 * keys.
 */
using System.Collections.Generic;
using Discord;
using ValroNex.Audio;
using ValroNex.Farm.Camera;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm
{
    public class AudioVolumeHandler : BaseMonoBehaviour
    {
        /// <summary>
        /// Distances in world units from the target to the camera; between them the volume ramps
        /// linearly.
        /// </summary>
        private const float MaxDistance = 70f;
        private const float MinDistance = 25f;

        [Dependency] private Reference<CameraController> cameraController;
        [Dependency] private AudioManager audioManager;
        [Dependency] private ValroNex.UI.UiManager uiManager;

        [SerializeField] private Transform target;

        private Vector2 gameSize;

        [SerializeField] private List<string> clipKeys = new List<string>();
        [SerializeField] private List<string> clipKeyPrefixes = new List<string>();

        /// <summary>
        /// Divisor of the ramp. It equals MaxDistance minus MinDistance, so the formula gives
        /// exactly 1 at 25 and 0 at 70.
        /// </summary>
        private float lenght = Mathf.Abs(45f);

        private void Start()
        {
            // BuildUp injects the Dependency fields, so it must run before AddPrefixSounds uses
            // audioManager.
            BuildUp();
            // The screen size is read once here, and IsInCamera compares screen coordinates
            // against it.
            gameSize = CameraUtils.GetGameSize();
            AddPrefixSounds();
        }

        /// <summary>
        /// Every call walks the whole prefix list, so keys for prefixes added earlier are appended
        /// again. A prefix that AudioManager does not know is only logged.
        /// </summary>
        private void AddPrefixSounds()
        {
            foreach (string prefix in clipKeyPrefixes)
            {
                var clipKeys = audioManager.GetPrefixClipKeys(prefix);
                if (clipKeys != null)
                {
                    AddClipKeys(clipKeys);
                }
                else
                {
                    Log.Warning("Sounds with prefix {0} was not found, ignoring.", prefix);
                }
            }
        }

        public void AddClipKeys(List<string> clipKeys)
        {
            this.clipKeys.AddRange(clipKeys);
        }

        public void AddClipKey(string clipKey)
        {
            this.clipKeys.Add(clipKey);
        }

        public void AddClipKeyPrefixes(List<string> clipKeyPrefixes)
        {
            this.clipKeyPrefixes.AddRange(clipKeyPrefixes);
            AddPrefixSounds();
        }

        public void AddClipKeyPrefix(string clipKeyPrefix)
        {
            this.clipKeyPrefixes.Add(clipKeyPrefix);
            AddPrefixSounds();
        }

        void LateUpdate()
        {
            if (target == null)
                return;
            float volume = 0f;
            if (IsInCamera())
            {
                // True when the target is on any layer other than InvisibleByCamera.
                bool isTargetCulled = target.gameObject.layer != LayerMask.NameToLayer("InvisibleByCamera");
                bool isWindowOpen = !uiManager.HasActiveDialogs;

                if (isTargetCulled)
                {
                    if (isWindowOpen)
                        volume = GetVolume();
                }
            }

            // Runs every frame, so the sounds drop to zero as soon as any condition fails.
            ChangeVolume(volume);
        }

        bool IsInCamera()
        {
            var screenPos = UnityEngine.Camera.main.WorldToScreenPoint(target.position);
            return screenPos.x >= 0f && screenPos.x < gameSize.x && screenPos.y >= 0f && screenPos.y < gameSize.y;
        }

        private float GetVolume()
        {
            if (cameraController == null)
                return 0f;

            // Example: a distance of 47.5 gives (70 - 47.5) / 45 = 0.5. A distance of 20 would
            // give about 1.11 and is set to 1, and 80 gives 0.
            float distance = Vector3.Distance(target.position, cameraController.Value.Camera.transform.position);
            float volume = ((MaxDistance) - distance) / lenght;
            if (distance > MaxDistance)
            {
                volume = 0;
            }
            else if (distance < MinDistance)
            {
                volume = 1f;
            }

            return volume;
        }

        private void ChangeVolume(float volume)
        {
            foreach (var clipKey in clipKeys)
            {
                // The volume is applied per sound for the parent GameObject, so this component
                // needs a parent transform.
                audioManager.ChangeSoundVolume(clipKey, volume, transform.parent.gameObject);
            }
        }
    }
}
