/*
 * Visual side of a building. It exposes anchor points that fall back to the building's own
 * transform, plays Animator states for taps and evolution, shows effects and a plate, draws the
 * grid mask as gizmos, and swaps in an outline shader when zoomed. Animations report back through
 * OnStateExited, which clears the canBeClicked lock and calls the callback stored when the state
 * began. Activate must run first, since it injects terrainGrid and resets the click flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using DG.Tweening;
using ValroNex.Farm.Info;
using ValroNex.Farm.Terrain;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BuildingGraphics : BaseMonoBehaviour, StateReporter.IStateExitHandler
    {
        /// <summary>
        /// One renderer material slot to outline, its target width, and the shader the slot had
        /// before the outline was applied.
        /// </summary>
        [Serializable]
        class OutlineInfo
        {
            public Renderer renderer;
            public int materialIndex;
            public float outlineWidth;
            [HideInInspector] public Shader oldShader;
        }

        [SerializeField] private OutlineInfo[] outlineInfo;

        /// <summary>
        /// Looked up by name on the first ActivateZoomOutline and reused afterwards.
        /// </summary>
        private Shader outlineShader;

        [SerializeField] private Animator animator;

        [SerializeField] private bool showGizmos;

        [SerializeField] private AnimalGridMask gridMask;

        [SerializeField] private GameObject centeringPoint;
        [SerializeField] private GameObject rewardSpawnPoint;
        [SerializeField] private GameObject zoomPoint;
        [SerializeField] private GameObject toolboxStartPoint;
        [SerializeField] private GameObject toolboxFinishPoint;

        [SerializeField] private GameObject centeringObject;

        [SerializeField] private GameObject plate;

        [SerializeField] private GameObject unlockFx;
        [SerializeField] private GameObject upgradeFx;
        [SerializeField] private GameObject tapFx;

        [SerializeField] private BuildingType[] notHidingBuildings;
        
        [Dependency] protected Reference<TerrainGrid> terrainGrid;

        /// <summary>
        /// Callbacks for the three animations. Each is stored when its animation starts and is run
        /// from OnStateExited. The tap callback may be stored as null, which OnStateExited checks.
        /// </summary>
        private Action clickFinished = () => { };
        private Action evolutionInFinished = () => { };
        private Action evolutionOutFinished = () => { };
        /// <summary>
        /// False from the start of any of the three animations until that state exits, so taps are
        /// ignored while one of them plays.
        /// </summary>
        private bool canBeClicked = true;

        public bool ClickReactionActive { get; set; }

        public Vector3 ZoomPosition
        {
            get
            {
                if (zoomPoint != null)
                {
                    return zoomPoint.transform.position;
                }

                // Falls back to rewardSpawnPoint, then to this object's own position.
                return rewardSpawnPoint ? rewardSpawnPoint.transform.position : transform.position;
            }
        }

        public float ZoomFactor { get; private set; }

        private List<Shader> oldShaders = new List<Shader>();

        public Animator Animator
        {
            get { return animator; }
        }

        public AnimalGridMask GridMask
        {
            get { return gridMask; }
        }

        public Vector3 CenteringPoint
        {
            get
            {
                if (centeringPoint != null)
                {
                    return centeringPoint.transform.position;
                }

                return transform.position;
            }
        }

        public Vector3 RewardSpawnPoint
        {
            get
            {
                if (rewardSpawnPoint != null)
                {
                    return rewardSpawnPoint.transform.position;
                }

                return transform.position;
            }
        }

        public Transform CenteringObject
        {
            get
            {
                if (centeringObject != null)
                {
                    return centeringObject.transform;
                }

                return transform;
            }
        }

        public Vector3 CenteringObjectPoint
        {
            get
            {
                if (centeringObject != null)
                {
                    return centeringObject.transform.position;
                }

                return transform.position;
            }
        }

        public Transform CenteringPointObject
        {
            get
            {
                if (centeringPoint != null)
                {
                    return centeringPoint.transform;
                }

                return transform;
            }
        }

        public Vector3 ToolboxStartPoint
        {
            get
            {
                if (toolboxStartPoint != null)
                {
                    return toolboxStartPoint.transform.position;
                }

                // Falls back to RewardSpawnPoint, which itself falls back to this transform.
                return RewardSpawnPoint;
            }
        }

        public Vector3 ToolboxFinishPoint
        {
            get
            {
                if (toolboxFinishPoint != null)
                {
                    return toolboxFinishPoint.transform.position;
                }

                // Falls back to CenteringObjectPoint, which in turn falls back to this transform's
                // position.
                return CenteringObjectPoint;
            }
        }

        public BuildingType[] NotHidingBuildings
        {
            // Never returns null; an unset array becomes an empty one.
            get { return notHidingBuildings == null ? new BuildingType[0] : notHidingBuildings; }
        }

        public virtual void Activate(float zoomFactor)
        {
            BuildUp();
            // Resets both click flags, so a building left locked by an animation that never exited
            // becomes tappable again.
            ClickReactionActive = true;
            canBeClicked = true;
            this.ZoomFactor = zoomFactor;
        }

        public virtual void PlayClickReaction(Action onComplete = null, Action onStart = null)
        {
            // All four checks must pass, or neither callback runs. The Tap state is looked up on
            // layer 0 only.
            if (Animator != null && ClickReactionActive && canBeClicked &&
                Animator.HasState(0, Animator.StringToHash("Tap")))
            {
                Animator.Play("Tap");
                canBeClicked = false;
                clickFinished = onComplete;
                if (onStart != null)
                {
                    // onStart runs right after the state starts, while onComplete waits for the
                    // state to exit.
                    onStart();
                }
            }
        }

        public void PlayEvolutionInAnimation(Action onComplete = null, Action onStart = null)
        {
            // There is no state check here. With an Animator the callback waits for EvolutionIn to
            // exit; without one, onComplete runs at once and onStart is never called.
            if (Animator != null)
            {
                Animator.Play("EvolutionIn");
                ShowTapFx();
                canBeClicked = false;
                evolutionInFinished = onComplete;
                if (onStart != null)
                {
                    onStart();
                }
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        }

        public void PlayEvolutionOutAnimation(Action onComplete = null)
        {
            if (Animator != null)
            {
                // Like EvolutionIn, this locks clicks until the state exits, or completes at once
                // when there is no Animator.
                Animator.Play("EvolutionOut");
                ShowTapFx();
                canBeClicked = false;
                evolutionOutFinished = onComplete;
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Each state exit clears the click lock and runs the stored callback. The callback stays
        /// stored, so another exit of the same state runs it again.
        /// </summary>
        public void OnStateExited(int nameHash)
        {
            int tapHash = Animator.StringToHash("Tap");
            int evolutionInHash = Animator.StringToHash("EvolutionIn");
            int evolutionOutHash = Animator.StringToHash("EvolutionOut");
            if (nameHash == tapHash)
            {
                canBeClicked = true;
                if (clickFinished != null)
                {
                    clickFinished();
                }
            }

            if (nameHash == evolutionInHash)
            {
                canBeClicked = true;
                if (evolutionInFinished != null)
                {
                    evolutionInFinished();
                }
            }

            if (nameHash == evolutionOutHash)
            {
                canBeClicked = true;
                if (evolutionOutFinished != null)
                {
                    evolutionOutFinished();
                }
            }
        }

        public void ShowUnlockFx()
        {
            if (unlockFx)
            {
                unlockFx.SetActive(true);
                // Activates the effect object and starts every particle system beneath it;
                // HideUpgradeFx only deactivates its object.
                var fxs = unlockFx.GetComponentsInChildren<ParticleSystem>();
                foreach (var fx in fxs)
                {
                    fx.Play();
                }
            }
        }

        public void ShowUpgradeFx()
        {
            if (upgradeFx)
            {
                upgradeFx.SetActive(true);
                var fxs = upgradeFx.GetComponentsInChildren<ParticleSystem>();
                foreach (var fx in fxs)
                {
                    fx.Play();
                }
            }
        }
        
        public void HideUpgradeFx()
        {
            if (upgradeFx)
            {
                upgradeFx.SetActive(false);
            }
        }

        public void ShowTapFx()
        {
            if (tapFx)
            {
                // Each call creates a new instance at the building's pivot rather than reusing
                // one.
                var fx = Instantiate(tapFx);
                fx.transform.position = this.transform.position;
            }
        }

        public void SetPlateActive(bool value)
        {
            if (plate == null)
            {
                return;
            }

            plate.SetActive(value);
        }

        public void OnDrawGizmos()
        {
            if (!showGizmos)
                return;

            // In the editor Activate may not have run, so dependencies are injected here before
            // terrainGrid is read.
            if (terrainGrid == null)
            {
                BuildUp();
            }
            
            Vector3 cubeSize = new Vector3(terrainGrid.Value.AnimalCellSizeX, 0.5f, terrainGrid.Value.AnimalCellSizeY);
            cubeSize *= 0.95F;
            // The mask is drawn in animal cells, four per mask unit on each axis. A size of (2, 3)
            // gives 8 by 12 cubes, red where the point is in lockedPoints and green elsewhere.
            for (int x = 0; x != gridMask.maskSize.x * 4; ++x)
            {
                for (int z = 0; z != gridMask.maskSize.y * 4; ++z)
                {
                    Point p = new Point(x, z);
                    bool contains = gridMask.lockedPoints.Contains(p);
                    // Each cube is 95% of a cell, shifted by half its size so it sits inside its
                    // cell, and raised 0.2 units.
                    Vector3 cubePos = terrainGrid.Value.AnimalGridToWorld(p) + transform.position +
                                      cubeSize / 2.0F + new Vector3(0f, 0.2f, 0f);
                    Gizmos.color = contains ? Color.red : Color.green;
                    Gizmos.DrawCube(cubePos, cubeSize);
                }
            }
        }

        public void ActivateZoomOutline()
        {
            if (outlineShader == null)
            {
                outlineShader = Shader.Find("ValroNex/Opaque/UnlitTextureColoredWithOutline");
            }

            oldShaders.Clear();
            oldShaders = new List<Shader>();
            foreach (var info in outlineInfo)
            {
                // The current shader is saved before it is replaced. Calling this twice without
                // DectivateZoomOutline would save the outline shader instead.
                info.oldShader = info.renderer.materials[info.materialIndex].shader;
                // renderer.materials gives this renderer its own material instances, so other
                // renderers that share the asset keep their shader.
                info.renderer.materials[info.materialIndex].shader = outlineShader;
                info.renderer.materials[info.materialIndex].SetFloat("_OutlineWidth", 0f);
                info.renderer.materials[info.materialIndex].SetColor("_OutlineColor", Color.white);
                float outlineWidth = 0f;
                // The width tweens from 0 to the configured value over 0.5 s and is written to the
                // material on every update.
                DOTween.To(() => outlineWidth, x => outlineWidth = x, info.outlineWidth, 0.5f).OnUpdate(
                    delegate
                    {
                        info.renderer.materials[info.materialIndex].SetFloat("_OutlineWidth", outlineWidth);
                    });
            }
        }

        public void DectivateZoomOutline()
        {
            foreach (var info in outlineInfo)
            {
                float outlineWidth = info.outlineWidth;
                // Reverse tween to 0. The old shader is restored both on completion and on kill,
                // so an interrupted fade still puts it back.
                DOTween.To(() => outlineWidth, x => outlineWidth = x, 0f, 0.5f).OnUpdate(delegate
                {
                    info.renderer.materials[info.materialIndex].SetFloat("_OutlineWidth", outlineWidth);
                }).OnComplete(() => info.renderer.materials[info.materialIndex].shader = info.oldShader)
                    .OnKill(() => info.renderer.materials[info.materialIndex].shader = info.oldShader);
            }
        }
    }
}
