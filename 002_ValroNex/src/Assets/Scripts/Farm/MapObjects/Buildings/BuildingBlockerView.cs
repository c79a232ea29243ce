/*
 * Runs the unlock sequence of a blocker building. The camera first moves to the centre of the
 * blocker's footprint, then an unblocking effect plays. Half a second later a sound, the
 * evolution-out animation and the StartUnlockArea event follow. The caller's onComplete runs when
 * the animation exits, and then the pooled effect is returned.
 */
using System;
using Discord;
using DG.Tweening;
using ValroNex.Audio;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BuildingBlockerView : BuildingView
    {
        private Action onComplete;
        
        [Dependency] private Reference<CameraController> cameraController;
        [Dependency] private AudioManager audioManager;

        public event Action StartUnlockArea = () => { };

        public override void Activate(BuildingController controller)
        {
            base.Activate(controller);
        }

        public void Unlock(Action onComplete)
        {
            this.onComplete = onComplete;
            // The footprint origin plus half its size gives the centre cell, which the terrain
            // converts to world space.
            var blockPoint = Info.Position + Size / 2;
            var worldGridPos = terrain.Value.BuildingGridToWorld(blockPoint);
            cameraController.Value.LockCamera(worldGridPos, cameraController.Value.CachedTransform.eulerAngles, 70.0f, 1f, () =>
                {
                    IsClickable = false;
                    GameObject fx = objectPool.Get("UnblockingZone");
                    PlayFx(fx, worldGridPos);
                    DoAfterDelay(0.5f, () =>
                    {
                        audioManager.PlaySound("farm_clear_blocker");
                        Graphics.PlayEvolutionOutAnimation(() =>
                        {
                            onComplete();
                            objectPool.Put(fx);
                        });
                        // Raised right after the animation starts, not when it ends;
                        // BlockerFlowerView begins its fade from here.
                        StartUnlockArea();
                    });
                }, 5f);
        }

        private void PlayFx(GameObject fxParent, Vector3 position)
        {
            // The effect is placed 12 units above the footprint centre before its particle systems
            // are started.
            fxParent.transform.position = position + new Vector3(0f, 12f, 0f);
            var fxs = fxParent.GetComponentsInChildren<ParticleSystem>();
            foreach (var fx in fxs)
            {
                fx.Play();
            }
        }
    }
}
