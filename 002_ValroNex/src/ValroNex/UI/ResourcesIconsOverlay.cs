/*
 * Shows reward icons over a darkened blackout, then flies them to targets in the scene.
 * ShowRewards creates one icon per resource in a Reward and flies one or two of them in along
 * preset paths. The icons are gathered either after flyOfDelay or on a blackout tap, and then
 * onGetReward is invoked. ShowMultipleRewards lays RewardIconData icons out in a grid inside
 * iconsArea, flies each along pathExample shifted to its cell, and then hides them. It does this
 * either after a delay or, in the tap variant, on the next pointer click, and then invokes
 * onComplete. Both flows share the blackout fade, raycast blocking on canvasGroup and
 * isShowingRewards. The F7 and F8 keys start test rewards.
 */
using Discord;
using DG.Tweening;
using ValroNex.Extensions;
using ValroNex.Farm;
using ValroNex.Farm.DailyBonus;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Reward = ValroNex.Wishes.Rewards.Reward;

namespace ValroNex.UI
{

    [InjectableSceneObject]
    public class ResourcesIconsOverlay : BaseMonoBehaviour, IPointerClickHandler
    {

        [Dependency]
        protected Reference<Farm.FarmViewAnimalsHandler> animalsHandler;

        [Dependency]
        protected Reference<Farm.FarmViewBuildingsHandler> buildingHandler;

        [Dependency]
        private RewardGraphicsSettings rewardGraphicsSettings = null;

        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;

        [GetComponent(ComponentLocation.Children, ChildName = "Blackout")]
        protected Image blackout;

        [GetComponent(ComponentLocation.Children, ChildName = "IconsParent")]
        protected Transform iconsParent;

        [GetComponent(ComponentLocation.Self)]
        protected RectTransform rectTransform;

        /// <summary>
        /// Icons made by the latest ShowRewards. The list is cleared at the start of each show and
        /// flown out by GatherResourcesImpl.
        /// </summary>
        private readonly List<ResourcesIconScreen> icons = new List<ResourcesIconScreen>();

        [SerializeField]
        protected GameObject resourceIconPrefab = null;

        [SerializeField]
        protected GameObject rewardIconPrefab = null;

        /// <summary>
        /// Used when a Reward has exactly one resource. doublePath1 and doublePath2 are used when
        /// it has two. For any other count, icons are created but no fly-in starts.
        /// </summary>
        [SerializeField]
        protected Path singlePath;

        [SerializeField]
        protected Path doublePath1;

        [SerializeField]
        protected Path doublePath2;

        /// <summary>
        /// Seconds before ShowRewards gathers the icons on its own, and before the non-tap
        /// multi-reward flow hides them.
        /// </summary>
        [SerializeField]
        private float flyOfDelay;

        [SerializeField]
        private float multiFadeDuration;

        /// <summary>
        /// One path shape shared by every multi-reward icon. Its points are offset by each icon's
        /// grid cell centre.
        /// </summary>
        [SerializeField]
        protected Path pathExample;

        [SerializeField]
        protected RectTransform iconsArea;

        /// <summary>
        /// Largest number of icons in one grid row. It must be positive, because GetTargetPoints
        /// divides by it.
        /// </summary>
        [SerializeField]
        protected int maxItemsInRow;

        [Serializable]
        public class Path
        {

            public Transform parent;

            public float length;

            public Ease ease;

            // can be filled from the parent objects.
            [NonSerialized]
            [HideInInspector]
            public List<Vector3> points;

            /// <summary>
            /// Rebuilds points on every call, so the path matches the current layout and camera.
            /// Each child's world position goes to the screen and then into the local space of
            /// rectTransform, the same space the icons move in.
            /// </summary>
            public void Init(RectTransform rectTransform)
            {
                points = new List<Vector3>();
                foreach (Transform point in parent)
                {
                    var screenPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, point.transform.position);

                    Vector2 localPoint;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, Camera.main, out localPoint);

                    points.Add(localPoint);
                }
            }
        }

        #region InitResourceIcons

        [SerializeField]
        private GameObject rewardTitle = null;

        [SerializeField]
        private GameObject tapToContinueAero = null;

        /// <summary>
        /// True from the start of the fly-in until gathering begins. It makes sure a blackout tap
        /// and the timed gather do not both run.
        /// </summary>
        private bool resourcesCanBeGathered;

        /// <summary>
        /// Set while ShowRewards is active. It stops the debug keys from starting a second show.
        /// </summary>
        private bool isShowingRewards;

        private Action onGetReward;

        /// <summary>
        /// True only while the tap variant of ShowMultipleRewards waits for OnPointerClick.
        /// </summary>
        private bool waitingOnClick = false;

        private Action onComplete = null;

        private List<RewardIcon> rewardIcons = new List<RewardIcon>();

        /// <summary>
        /// The existing listeners are removed before this handler is added, so the blackout button
        /// calls it only once. The command handlers registered here are removed in OnDestroy.
        /// </summary>
        public void Awake()
        {
            BuildUp();

            blackout.GetComponent<Button>().onClick.RemoveAllListeners();
            blackout.GetComponent<Button>().onClick.AddListener(OnBlackoutClicked);

            CommandHandlers.RegisterCommandHandlers(this);
        }

        private void OnDestroy()
        {
            CommandHandlers.UnregisterCommandHandlers(this);
        }

        /// <summary>
        /// Diamonds fly to the object tagged "DiamondsPanel", and every other reward type flies to
        /// "Match3Btn". The result is null when no object has the tag.
        /// </summary>
        private GameObject GetTargetForReward(RewardType rewardType)
        {
            string targetTag = "Match3Btn";
            if (rewardType == RewardType.Diamond)
            {
                targetTag = "DiamondsPanel";
            }

            return GameObject.FindGameObjectWithTag(targetTag);
        }

        /// <summary>
        /// Debug keys: F7 shows a two-resource Reward, which uses the double paths, and F8 shows a
        /// single diamond through the multi-reward flow.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.F7) && !isShowingRewards)
            {
                var testReward = new Reward();
                testReward.AddResource(Resource.Apple, 1);
                testReward.AddResource(Resource.Carrot, 1);
                ShowRewards(testReward, () => { });
            }
            if (Input.GetKeyDown(KeyCode.F8) && !isShowingRewards)
            {
                List<RewardIconData> reward = new List<RewardIconData>();

                RewardType rewardType = RewardType.Diamond;
                var rewardData = new RewardIconData
                {
                    sprite = rewardGraphicsSettings.GetRewardIcon(rewardType),
                    target = GetTargetForReward(rewardType)
                };
                reward.Add(rewardData);

                ShowMultipleRewards(reward, () => { });
            }
        }

        private void OnBlackoutClicked()
        {
            if (resourcesCanBeGathered)
            {
                GatherResources();
            }
        }

        /// <summary>
        /// The flag is cleared before the coroutine starts, so a late tap or the timed check cannot
        /// start a second gather.
        /// </summary>
        private void GatherResources()
        {
            resourcesCanBeGathered = false;
            StartCoroutine(GatherResourcesImpl());
        }

        /// <summary>
        /// Each icon flies to its Target while the blackout fades out over one second. After that
        /// second, taps pass through again and the callback runs.
        /// </summary>
        private IEnumerator GatherResourcesImpl()
        {
            foreach (var icon in icons)
            {
                icon.FlyOut(icon.Target);
            }

            blackout.DOFade(0, 1);
            yield return new WaitForSeconds(1);

            canvasGroup.blocksRaycasts = false;
            isShowingRewards = false;

            // The callback is copied and the field cleared before the call, so a callback that
            // starts a new ShowRewards keeps its newly stored onGetReward.
            var callback = onGetReward;
            onGetReward = null;
            callback.TryInvoke();
        }

        public void ShowRewards(Reward reward, Action onGetReward)
        {
            this.onGetReward = onGetReward;
            // Blocking raycasts lets the blackout receive the tap that gathers early.
            canvasGroup.blocksRaycasts = true;
            StartCoroutine(ShowRewardsImpl(reward));
        }

        private IEnumerator ShowRewardsImpl(Reward reward)
        {
            isShowingRewards = true;
            icons.Clear();

            // Only the resource types are used here; each key becomes one icon whose target comes
            // from GetTarget and may be null.
            foreach (var type in reward.Keys)
            {
                var icon = Instantiate(resourceIconPrefab, iconsParent);
                icon.transform.localScale = Vector3.one;
                ResourcesIconScreen screen = icon.GetComponent<ResourcesIconScreen>();
                screen.Target = GetTarget(type);
                icons.Add(screen);
                screen.Init(type);
            }

            blackout.DOFade(0.75f, 1);

            var iconsParentRectTransform = iconsParent.GetComponent<RectTransform>();

            switch (icons.Count)
            {
                case 1:
                    singlePath.Init(iconsParentRectTransform);
                    icons[0].FlyIn(singlePath.points.ToArray(), singlePath.length, singlePath.ease);
                    break;
                case 2:
                    doublePath1.Init(iconsParentRectTransform);
                    doublePath2.Init(iconsParentRectTransform);
                    icons[0].FlyIn(doublePath1.points.ToArray(), doublePath1.length, doublePath1.ease);
                    icons[1].FlyIn(doublePath2.points.ToArray(), doublePath2.length, doublePath2.ease);
                    break;
            }

            // From this point a blackout tap can gather early. The check after the delay then does
            // nothing if a tap already gathered.
            resourcesCanBeGathered = true;

            yield return new WaitForSeconds(flyOfDelay);
            if (resourcesCanBeGathered)
            {
                GatherResources();
            }
        }

        /// <summary>
        /// Food and interaction items target the selected animal, but only when its wish asks for
        /// that same resource. Toolboxes target the centring object of the first building in the
        /// current area that is upgradable and ready. All other cases return null.
        /// </summary>
        private GameObject GetTarget(Resource resource)
        {
            if (resource.IsFood() || resource.IsInteractionItem())
            {
                AnimalView animal = animalsHandler.Value.SelectedAnimal;
                if (animal != null && animal.Controller.Wish.Resource == resource)
                {
                    return animal.gameObject;
                }
            }
            else if (resource.IsToolbox())
            {
                var visibleBuildings = buildingHandler.Value.GetBuildingsInCurrentArea();
                var upgradableAndReady = visibleBuildings.FindAll(b => b.IsUpgradable && b.IsReadyToUpgrade());
                if (upgradableAndReady.Count > 0)
                {
                    return upgradableAndReady[0].Graphics.CenteringObject.gameObject;
                }
            }

            return null;
        }

        public void ShowMultipleRewards(List<RewardIconData> rewards, Action onComplete)
        {
            StartCoroutine(ShowMultipleRewards_Coroutine(rewards, onComplete));
        }

        public void ShowMultipleRewardsAndWaitTap(List<RewardIconData> rewards, Action onComplete)
        {
            StartCoroutine(ShowMultipleRewards_Coroutine(rewards, onComplete, true));
        }

        /// <summary>
        /// Returns one cell centre per item, row by row, in the local space of rectTransform. items
        /// must be positive. Example with 5 items and maxItemsInRow 3: rowsNumber becomes 2 and
        /// itemsPerRow 5/2 = 2. The remainder 1 goes to the first row, giving rows [3, 2].
        /// </summary>
        private Vector3[] GetTargetPoints(RectTransform rectTransform, int items)
        {
            var points = new List<Vector3>();
            Rect parentRect = rectTransform.rect;
            int rowsNumber = items / maxItemsInRow;
            if (items % maxItemsInRow > 0)
            {
                rowsNumber++;
            }

            int itemsPerRow = items / rowsNumber;
            int[] rows = new int[rowsNumber];

            for (int i = 0; i < rowsNumber; i++)
            {
                rows[i] = itemsPerRow;
            }

            // The items left over after even division are added one per row, starting from the
            // first row.
            int reminder = items % rowsNumber;
            int currentRow = 0;
            while (reminder > 0)
            {
                rows[currentRow]++;
                reminder--;
                currentRow++;

                if (currentRow >= rowsNumber)
                {
                    currentRow = 0;
                }
            }

            int rect1Id = rows.Length;
            // The rect is cut into one horizontal band per row, ordered by descending y, so
            // rows[0] gets the band with the highest y.
            var rects = parentRect.SplitVertically(rect1Id).OrderByDescending(item => item.y).ToArray();
            for (int i = 0; i < rect1Id; i++)
            {
                int itemsCountInRow = rows[i];
                if (itemsCountInRow == 1)
                {
                    points.Add(rects[i].center);
                }
                else if (itemsCountInRow == maxItemsInRow)
                {
                    // A full row splits its band into equal cells, ordered by descending x.
                    points.AddRange(rects[i].SplitHorizontally(itemsCountInRow).OrderByDescending(r => r.x).Select(r => (Vector3)r.center));
                }
                else
                {
                    Rect currentRect = rects[i];
                    // A short row takes the first itemsCountInRow of maxItemsInRow cells and
                    // shifts them by half the width of the unused cells. Example: 2 of 3 cells
                    // gives an offset of width × (1/3) × 0.5 = width/6.
                    var rowRects = currentRect.SplitHorizontally(maxItemsInRow).Take(itemsCountInRow).OrderByDescending(r => r.x).ToArray();
                    int destinationNumber = maxItemsInRow - itemsCountInRow;
                    float offset = currentRect.width * ((float)destinationNumber / maxItemsInRow) * 0.5f;
                    for (int p = 0; p < rowRects.Length; p++)
                    {
                        rowRects[p].x += offset;
                    }

                    points.AddRange(rowRects.Select(r => (Vector3)r.center));
                }
            }

            return points.ToArray();
        }

        private IEnumerator ShowMultipleRewards_Coroutine(List<RewardIconData> rewards, Action onComplete, bool shouldWaitingTap = false)
        {
            blackout.DOFade(0.75f, 1);

            int count = rewards.Count;
            waitingOnClick = false;

            // Both the grid points and the path points are in the local space of iconsArea, so
            // they can be added together.
            var targetPoints = GetTargetPoints(iconsArea, count);
            pathExample.Init(iconsArea);
            var pathPoints = pathExample.points;

            rewardIcons = new List<RewardIcon>();

            for (int i = 0; i < count; ++i)
            {
                var data = rewards[i];
                var icon = Instantiate(rewardIconPrefab, iconsArea);
                icon.name = string.Format("Icon {0}", i);
                var screen = icon.GetComponentInChildren<RewardIcon>();
                screen.Target = rewards[i].target;
                rewardIcons.Add(screen);
                screen.SetData(data);
                screen.SetParent(iconsArea);
                
                var startPoint = targetPoints[i];
                // The shared path points are copied before shifting, so each icon gets its own
                // path and pathExample stays unchanged.
                var movedPathPoints = pathPoints.ToArray();
                for (int j = 0; j < movedPathPoints.Length; j++)
                {
                    movedPathPoints[j] += startPoint;
                }

                screen.Fly(movedPathPoints, pathExample.length, pathExample.ease);
            }

            if (rewardTitle != null)
            {
                rewardTitle.gameObject.SetActive(true);
            }

            // The tap variant stores onComplete, lets this overlay receive clicks and shows the
            // prompt, then ends. OnPointerClick finishes the flow.
            if (shouldWaitingTap)
            {
                this.onComplete = onComplete;
                GetComponent<CanvasGroup>().blocksRaycasts = true;
                waitingOnClick = true;
                SetTapToContinueEnabled(true);
            }
            else
            {
                // Without a tap, onComplete runs right after the hide starts, while the icons are
                // still flying out.
                yield return new WaitForSeconds(flyOfDelay);

                RemoveRewardIcons();
                onComplete.TryInvoke();
            }
        }

        /// <summary>
        /// The prompt is optional. It fades over 0.2 seconds and is deactivated only after its
        /// fade-out ends.
        /// </summary>
        private void SetTapToContinueEnabled(bool value)
        {
            if (tapToContinueAero == null)
                return;

            if (value)
            {
                tapToContinueAero.SetActive(true);
                tapToContinueAero.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
            }
            else
            {
                tapToContinueAero.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() => { tapToContinueAero.SetActive(false); });
            }
        }

        /// <summary>
        /// Works like GatherResourcesImpl, but for rewardIcons. It invokes onGetReward without
        /// clearing the field.
        /// </summary>
        private IEnumerator HideRewardsImpl()
        {
            foreach (var icon in rewardIcons)
            {
                icon.FlyOut(icon.Target);
            }

            blackout.DOFade(0, 1);
            yield return new WaitForSeconds(1);

            canvasGroup.blocksRaycasts = false;
            isShowingRewards = false;

            onGetReward.TryInvoke();
        }

        /// <summary>
        /// The title is hidden at once, while the icons fly out over the next second.
        /// </summary>
        private void RemoveRewardIcons()
        {
            StartCoroutine(HideRewardsImpl());
            if (rewardTitle != null)
            {
                rewardTitle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// waitingOnClick is cleared first, so extra clicks do nothing. onComplete runs before the
        /// icons finish flying out.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (waitingOnClick)
            {
                waitingOnClick = false;
                RemoveRewardIcons();
                onComplete.TryInvoke();
                GetComponent<CanvasGroup>().blocksRaycasts = false;
                SetTapToContinueEnabled(false);
            }
        }
        #endregion

    }
}
