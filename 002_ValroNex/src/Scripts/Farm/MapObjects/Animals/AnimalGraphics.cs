/*
 * Handles the visuals of a farm animal: pooled creation, accessories shown by key, named slot
 * positions, and fades between its normal shaders and a transparent shader. Generate reuses a
 * pooled instance or builds one from the level's body prefab, then applies the body texture and
 * the accessory. FadeOut records the original shaders, puts the transparent shader on every body
 * material and on the current accessory, and calls DoFade to tween alpha to 0. FadeIn tweens alpha
 * back to 1 and, when that finishes, puts the recorded shaders back by index. DoFade and
 * StopFadings share lists of running tweens and coroutines, so starting a new fade cancels the one
 * still running.
 */
using UnityEngine;
using ValroNex.Farm.Settings;
using System.Collections.Generic;
using System.Linq;
using ValroNex.GameObjectPooling;
using System;
using DG.Tweening;
using ValroNex.Farm.Info;
using ValroNex.Wishes;
using ValroNex.Farm.Animals;

namespace ValroNex.Farm.MapObjects.Animals
{
    public class AnimalGraphics : BaseMonoBehaviour
    {
        public enum PlayerInteractionState
        {
            Blend, Start, End, Static, Active, StaticIn, StaticOut
        }

        /// <summary>
        /// Runtime accessory entry: the key looked up by SetAccessory, the scene objects shown or
        /// hidden together, and whether the key is listed by SelectableAccessories.
        /// </summary>
        [Serializable]
        public class AccessoryData
        {
            public string Name;
            public GameObject[] Objects;
            public bool IsSelectable;
        }

        /// <summary>
        /// A named offset in the animal's local space; GetSlotPosition turns it into a world
        /// position.
        /// </summary>
        [Serializable]
        public class SlotData
        {
            public string Name;
            public Vector3 Offset;
        }

        [SerializeField]
        private SkinnedMeshRenderer animalMeshRenderer;

        public SkinnedMeshRenderer AnimalMeshRenderer
        {
            get => animalMeshRenderer;
            set => animalMeshRenderer = value;
        }

        [SerializeField]
        private Transform headBone;

        public Transform HeadBone
        {
            get => headBone;
            set => headBone = value;
        }

        [SerializeField]
        private AccessoryData[] accessories;
        [SerializeField]
        private AccessoryData[] teenAccessories;

        /// <summary>
        /// Cache for SelectableAccessories; it stays null until the first read.
        /// </summary>
        private List<string> accessoryIds;

        /// <summary>
        /// Built once, from the accessories array present at the first read. Later reads return the
        /// same list even if InitAccessories replaces the array.
        /// </summary>
        public List<string> SelectableAccessories
        {
            get
            {
                if (accessoryIds != null)
                {
                    return accessoryIds;
                }
                accessoryIds = new List<string>();
                foreach (var acc in accessories)
                {
                    if (acc.IsSelectable)
                    {
                        accessoryIds.Add(acc.Name);
                    }
                }
                return accessoryIds;
            }
        }

        [SerializeField]
        private SlotData[] slots;

        public SlotData[] Slots
        {
            get => slots;
            set => slots = value;
        }

        public SlotData SelectedSlot { get; set; }

        [GetComponent(ComponentLocation.Self)]
        private AnimalAnimator animalAnimator;

        public AnimalAnimator AnimalAnimator => animalAnimator;

        /// <summary>
        /// Chooses uniformly among slots whose Name contains key as a substring. With slots
        /// "food_1", "food_2" and "head" and key "food", Range(0, 2) returns 0 or 1 (the int
        /// maximum is exclusive), so one of the two food slots is used. If no name contains key, no
        /// name can equal it either, so the fallback always returns transform.position.
        /// </summary>
        public Vector3 GetRandomSlotPosition(string key)
        {
            // Where is lazy, so Count and ElementAt each walk the slots again.
            var matchedSlots = Slots.Where(slot => slot.Name.Contains(key));
            var matchedSlotsCount = matchedSlots.Count();
            if (matchedSlotsCount == 0)
            {
                return GetSlotPosition(key);
            }
            var randomMatchSlot = matchedSlots.ElementAt(UnityEngine.Random.Range(0, matchedSlotsCount));
            return GetSlotPosition(randomMatchSlot.Name);
        }

        /// <summary>
        /// Needs an exact name match. TransformPoint applies the animal's position, rotation and
        /// scale to the local Offset. With no match the result is the animal's own pivot.
        /// </summary>
        public Vector3 GetSlotPosition(string key)
        {
            SlotData data = Slots.FirstOrDefault(x => x.Name.Equals(key));
            if (data != null)
            {
                Vector3 position = transform.TransformPoint(data.Offset);
                return position;
            }
            return transform.position;
        }

        private bool hasOutline = false;

        /// <summary>
        /// Rebuilds the accessory list from database entries. Each listed object name is searched
        /// anywhere under this object, hidden, and given the configured material. Names that are
        /// not found are skipped, so an entry can end up with no objects and still be added under
        /// its key.
        /// </summary>
        public void InitAccessories(AnimalGraphicsDB.AccessoryData[] accessories)
        {
            var accessoryDatas = new List<AccessoryData>();
            foreach (var data in accessories)
            {
                var accessoryObjects = new List<GameObject>();
                foreach (var accessory in data.objectsData)
                {
                    GameObject accessoryObject = Tools.FindChildRecursively(gameObject, accessory.objectName);
                    if (accessoryObject != null)
                    {
                        accessoryObject.SetActive(false);
                        accessoryObjects.Add(accessoryObject);
                        accessoryObject.GetComponent<Renderer>().material = accessory.material;
                    }
                }
                accessoryDatas.Add(new AccessoryData
                {
                    Name = data.key,
                    Objects = accessoryObjects.ToArray(),
                    IsSelectable = data.isSelectable
                });
            }
            // Replaces the whole array. Entries set in the Inspector are gone after this call.
            this.accessories = accessoryDatas.ToArray();
        }

        /// <summary>
        /// Both shaders are looked up by InitShaders on the first fade and reused afterwards.
        /// </summary>
        private Shader transparentShader;
        private Shader opaqueShader;

        /// <summary>
        /// The accessory stored on the animal's info takes priority over the level's default. A
        /// non-null but empty info.Accessory still takes the first branch. When both are missing,
        /// the accessory already shown stays as it is.
        /// </summary>
        private static void SetAccessory(AnimalGraphics animal, AnimalInfo info, string defaultAccessory)
        {
            if(info.Accessory != null)
            {
                animal.SetAccessory(info.Accessory);
            }
            else if(!string.IsNullOrEmpty(defaultAccessory))
            {
                animal.SetAccessory(defaultAccessory);
            }
        }

        /// <summary>
        /// The pool key combines archetype and level; archetype A at level 3 gives "A_3". If no
        /// instance is stored under that key, the pool is asked for one under the body prefab's
        /// name, with the prefab supplied. Both paths apply the level texture and then the
        /// accessory.
        /// </summary>
        public static AnimalGraphics Generate(AnimalInfo info, FarmAnimalSettingsItem.Level animalLevelData, GameObjectPool objectPool, Transform parent)
        {
            var key = $"{info.Type.ToArcheType()}_{info.Level}";
            if (objectPool.HasInstance(key))
            {
                AnimalGraphics poolAnimal = objectPool.Get<AnimalGraphics>(key, parent);
                poolAnimal.SetTextures(animalLevelData.Texture);
                SetAccessory(poolAnimal, info, animalLevelData.Accessory);
                return poolAnimal;
            }
            GameObject prefab = animalLevelData.Body;
            AnimalGraphics animal = objectPool.Get<AnimalGraphics>(prefab.name, prefab, parent);
            animal.SetTextures(animalLevelData.Texture);
            SetAccessory(animal, info, animalLevelData.Accessory);
            return animal;
        }

        /// <summary>
        /// Gives the object back to the pool; any fade still running on it is not stopped here.
        /// </summary>
        public static void Dispose(AnimalGraphics graphics, GameObjectPool objectPool)
        {
            objectPool.Put(graphics.gameObject);
        }

        /// <summary>
        /// A dirty animal gets the overlay-mask shader instead of the z-writing alpha shader. Fades
        /// call this only while transparentShader is null, so isDirty matters only on the first
        /// fade, unless Shader.Find returned null and the lookup is repeated.
        /// </summary>
        private void InitShaders(bool isDirty = false)
        {
            var transparentName = !isDirty ? "UnlitTextureColoredAlphaZWrite" : "UnlitTextureWithOverlayMask";
            transparentShader = Shader.Find($"ValroNex/Farm/{transparentName}");
            opaqueShader = Shader.Find($"ValroNex/Farm/UnlitTexture");
        }

        /// <summary>
        /// Reading Renderer.material gives a material instance for that renderer, so the highlight
        /// affects only this animal's accessory.
        /// </summary>
        public void ActivateAccessoryHighlight()
        {
            if (currentAccessoryData != null)
            {
                for (int i = 0; i < currentAccessoryData.Objects.Length; i++)
                {
                    Material mat = currentAccessoryData.Objects[i].GetComponent<Renderer>().material;
                    mat.SetFloat("_HighlightFactor", 1);
                }
            }
        }

        /// <summary>
        /// Each accessory object gets its own sequence: the value holds at 1 for the delay, then
        /// tweens to 0 over fadeOutTime. OnUpdate writes it to the material every frame. With (1.0,
        /// 1.5) the highlight stays full for 1 s and is gone at 2.5 s. These sequences are not
        /// added to fadingTweeners, so StopFadings leaves them running.
        /// </summary>
        public void FadeOutAccessoryHighlight(float delay = 0.6f, float fadeOutTime = 0.2f)
        {
            if (currentAccessoryData != null)
            {
                for (int i = 0; i < currentAccessoryData.Objects.Length; i++)
                {
                    var mat = currentAccessoryData.Objects[i].GetComponent<Renderer>().material;
                    // Declared inside the loop, so each closure captures its own value and
                    // material.
                    var highlight = 1.0f;
                    var sequence = DOTween.Sequence();
                    sequence.AppendInterval(delay);
                    sequence.Append(DOTween.To(() => highlight, (x) => highlight = x, 0, fadeOutTime));
                    sequence.OnUpdate(() =>
                    {
                        mat.SetFloat("_HighlightFactor", highlight);
                    });
                }
            }
        }

        /// <summary>
        /// Tweens alpha back to 1. Only when DoFade's delayed callback runs are the shaders
        /// recorded by FadeOut put back and the transparent flag cleared. A dirty fade always runs
        /// in 0.01 s. If FadeOut never recorded any shaders, nothing is restored.
        /// </summary>
        public void FadeIn(bool instantly = false, Action onComplete = null, bool isDirty = false)
        {
            if (transparentShader == null)
            {
                InitShaders(isDirty);
            }
            instantly = !isDirty ? instantly : true;

            DoFade(1.0f, !instantly ? 0.5f : 0.01f, () =>
            {
                // restore opaque shader
                for (int i = 0; i < defaultShaders.Count; i++)
                {
                    // Relies on the materials array having the same order as when FadeOut recorded
                    // defaultShaders.
                    var mat = AnimalMeshRenderer.materials[i];
                    mat.shader = defaultShaders[i];
                }

                // restore opaque shader
                if (fadedAccessoryData != null)
                {
                    // Restores onto fadedAccessoryData, the accessory captured at the first
                    // FadeOut, even if a different accessory has been set since then.
                    for (int i = 0; i < defaultAccessoryShaders.Count; i++)
                    {
                        Material mat = fadedAccessoryData.Objects[i].GetComponent<Renderer>().material;
                        mat.shader = defaultAccessoryShaders[i];
                    }
                }

                // Clearing the flag lets the next FadeOut record the current shaders again.
                isTransparentShader = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        /// <summary>
        /// Swaps the body materials and the current accessory's materials to the transparent
        /// shader, then tweens alpha to 0. The isTransparentShader guard means only the first
        /// FadeOut after an opaque state records the original shaders and resets the color. A
        /// second FadeOut before a FadeIn keeps the originals instead of recording the transparent
        /// shader, and leaves the alpha where the running tween put it.
        /// </summary>
        public void FadeOut(bool instantly = false, Action onComplete = null, bool isDirty = false)
        {
            if (transparentShader == null)
            {
                InitShaders(isDirty);
            }
            if (!isTransparentShader)
            {
                // The list is rebuilt in the same order as AnimalMeshRenderer.materials, which
                // FadeIn depends on.
                defaultShaders.Clear();
            }
            foreach (var mat in AnimalMeshRenderer.materials)
            {
                if (!isTransparentShader)
                {
                    defaultShaders.Add(mat.shader);
                }
                mat.shader = transparentShader;
                if (!isTransparentShader)
                {
                    // Opaque white gives the alpha tween a known starting point of 1.
                    mat.SetColor("_Color", Color.white);
                }
            }

            // accessories
            if (!isTransparentShader)
            {
                defaultAccessoryShaders.Clear();
                // Remembers which accessory's shaders are being recorded, so FadeIn can restore
                // that same accessory.
                fadedAccessoryData = currentAccessoryData;
            }
            if (currentAccessoryData != null)
            {
                foreach (var accObject in currentAccessoryData.Objects)
                {
                    Material accMaterial = accObject.GetComponent<Renderer>().material;
                    if (!isTransparentShader)
                    {
                        defaultAccessoryShaders.Add(accMaterial.shader);
                    }
                    accMaterial.shader = transparentShader;
                    if (!isTransparentShader)
                    {
                        accMaterial.SetColor("_Color", Color.white);
                    }
                }
            }

            isTransparentShader = true;
            // A dirty animal always fades in 0.01 s instead of 0.5 s.
            instantly = !isDirty ? instantly : true;
            DoFade(0.0f, !instantly ? 0.5f : 0.01f, onComplete);
        }

        /// <summary>
        /// Handles of the fade now running; StopFadings kills and clears them.
        /// </summary>
        private List<Tweener> fadingTweeners = new List<Tweener>();
        private List<Coroutine> fadingActions = new List<Coroutine>();

        /// <summary>
        /// Cancels any running fade, then tweens the alpha of each body material and each current
        /// accessory material to dest. onComplete is not attached to a tween; it runs from a
        /// coroutine after duration + 0.1 s, so 0.6 s for a 0.5 s fade.
        /// </summary>
        private void DoFade(float dest, float duration, Action onComplete = null)
        {
            StopFadings();

            // The material property is the first material; the loop below starts at index 1 so
            // that material is not tweened twice.
            fadingTweeners.Add(AnimalMeshRenderer.material.DOFade(dest, duration));

            for (int i = 1; i < AnimalMeshRenderer.materials.Length; i++)
            {
                fadingTweeners.Add(AnimalMeshRenderer.materials[i].DOFade(dest, duration));
            }

            // accessories
            if (currentAccessoryData != null)
            {
                foreach (var accObject in currentAccessoryData.Objects)
                {
                    fadingTweeners.Add(accObject.GetComponent<Renderer>().material.DOFade(dest, duration));
                }
            }

            fadingActions.Add(DoAfterDelay(duration + 0.1f, () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }));
        }

        /// <summary>
        /// Kill stops each tween where it is without completing it. Stopping the coroutines means
        /// the onComplete of the interrupted fade never runs, so a FadeIn interrupted this way does
        /// not restore the shaders.
        /// </summary>
        public void StopFadings()
        {
            foreach (var fading in fadingTweeners)
            {
                fading.Kill();
            }
            fadingTweeners.Clear();
            foreach (var action in fadingActions)
            {
                StopCoroutine(action);
            }
            fadingActions.Clear();
        }

        /// <summary>
        /// Every body material gets the same texture and an opaque white color. An animal without a
        /// mesh renderer is left unchanged.
        /// </summary>
        public void SetTextures(Texture bodyTexture)
        {
            if (AnimalMeshRenderer == null)
            {
                return;
            }
            foreach (var mat in AnimalMeshRenderer.materials)
            {
                mat.SetTexture("_MainTex", bodyTexture);
                mat.SetColor("_Color", Color.white);
            }
        }

        /// <summary>
        /// Original shaders recorded by FadeOut in material order; FadeIn reads them back by index.
        /// </summary>
        private List<Shader> defaultShaders = new List<Shader>();
        private List<Shader> defaultAccessoryShaders = new List<Shader>();

        /// <summary>
        /// Does nothing while no accessories are configured. Otherwise it hides the previous key's
        /// objects before showing the new ones. With an unknown key the old accessory is hidden and
        /// the key is stored, but currentAccessoryData still points to the old entry, because
        /// ActivateAccessory returns early.
        /// </summary>
        public void SetAccessory(string accessoryKey)
        {
            if (accessories == null || accessories.Length == 0)
            {
                return;
            }
            if (currentAccessoryKey != null)
            {
                ActivateAccessory(currentAccessoryKey, false);
            }
            currentAccessoryKey = accessoryKey;
            ActivateAccessory(accessoryKey);
        }

        /// <summary>
        /// The entry last shown; fades and highlights act on its objects.
        /// </summary>
        private AccessoryData currentAccessoryData;
        private AccessoryData fadedAccessoryData;
        /// <summary>
        /// True from FadeOut until a completed FadeIn; while it is true, the recorded shaders are
        /// not overwritten.
        /// </summary>
        private bool isTransparentShader;

        private string currentAccessoryKey;

        /// <summary>
        /// Matches Name exactly, and the first match wins. Only activation updates
        /// currentAccessoryData; hiding leaves it unchanged.
        /// </summary>
        private void ActivateAccessory(string accessoryKey, bool activate = true)
        {
            AccessoryData accessoryData = accessories.FirstOrDefault(data => data.Name == accessoryKey);
            if (accessoryData == null)
            {
                return;
            }
            if (activate)
            {
                currentAccessoryData = accessoryData;
            }
            foreach (var obj in accessoryData.Objects)
            {
                obj.SetActive(activate);
            }
        }

        /// <summary>
        /// Needs an AnimalPoseController on the same GameObject. The pose is reset after BuildUp
        /// and before the blend state is played.
        /// </summary>
        public void Activate()
        {
            BuildUp();
            GetComponent<AnimalPoseController>().ResetPose();
            animalAnimator.Play(AnimalAnimatorState.BlendState, float.NegativeInfinity);
        }
    }
}
