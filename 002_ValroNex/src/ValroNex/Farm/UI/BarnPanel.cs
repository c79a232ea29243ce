/*
 * Slides the barn panel in and out and fills its two resource tabs. Show activates the object and
 * selects the tab stored in tabToOpen. It then asks the resource controller for the simple and
 * extra resource lists, hands each list to its ResourceTab, and tweens the shop transform along Y
 * or X depending on orientation, enabling raycasts when the tween ends. Hide resets tabToOpen,
 * tweens the transform away, blocks raycasts at once and can deactivate the object when the tween
 * ends. isHidden stops Hide from running twice, and Opened and OnHide tell listeners about each
 * change.
 */
using ValroNex.Farm.UI.Barn;
using System;
using System.Collections.Generic;
using UnityDI;
using Discord;
using DG.Tweening;
using UnityEngine;
using UIManager = ValroNex.UI.UiManager;
using ValroNex.Inventories;
using ValroNex.Farm.Barn;

namespace ValroNex.Farm.UI
{
    [InjectableSceneObject]
    public class BarnPanel : BaseMonoBehaviour
    {
        [SerializeField]
        private ResourceTab simpleResourceTab;
        [SerializeField]
        private ResourceTab extraResourceTab;
        [SerializeField]
        private GameObject tabSelector;
        [SerializeField]
        private RectTransform shopTransform;
        [SerializeField]
        private ScreenOrientation orientation;
        [Dependency]
        protected UIManager uiManager;
        [Dependency]
        protected ResourceInventoryController resourcesController;
        public event Action Opened = () => { };
        public event Action OnHide;

        [GetComponent(ComponentLocation.Self)]
        protected TabView tabView;
        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;

        private const string SIMPLE_RESOURCE_TAB = "SimpleResourcesTab";
        private const string EXTRA_RESOURCE_TAB = "ExtraResourcesTab";

        /// <summary>
        /// Only Hide assigns this, and only to the simple tab, so Show always opens the simple tab.
        /// </summary>
        private string tabToOpen = SIMPLE_RESOURCE_TAB;

        private bool isHidden = true;

        protected void Start()
        {
            BuildUp();
        }

        private void FillView()
        {
            GetComponent<TabView>().SelectTab(tabToOpen);

            List<ResourceItem> simpleResources = new List<ResourceItem>(), extraResources = new List<ResourceItem>();
            // Both lists start empty and are passed by ref, so the controller may fill them or
            // replace them.
            resourcesController.GetResources(ref simpleResources, ref extraResources);

            simpleResourceTab.SetValues(simpleResources);
            extraResourceTab.SetValues(extraResources);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            
            FillView();
            // Portrait slides vertically to y=130; any other orientation slides horizontally to
            // x=170. Both slides take half a second.
            if(orientation == ScreenOrientation.Portrait)
            {
                shopTransform.DOAnchorPosY(130, 0.5f).OnComplete(() =>
                   {
                       // Raycasts are turned on only once the slide-in completes.
                       canvasGroup.blocksRaycasts = true;
                   });
            } else
            {
                shopTransform.DOAnchorPosX(170, 0.5f).OnComplete(() =>
                {
                    canvasGroup.blocksRaycasts = true;
                });
            }
            isHidden = false;
            gameObject.SetActive(true);
            Opened();
        }

        public void Hide(bool disablePanel = true)
        {
            tabToOpen = SIMPLE_RESOURCE_TAB;

            // The tab reset above happens even when the panel is already hidden; this return keeps
            // the slide-out and OnHide from firing a second time.
            if (isHidden)
            {
                return;
            }

            if (orientation == ScreenOrientation.Portrait)
            {
                shopTransform.DOAnchorPosY(-300, 0.5f).OnComplete(() =>
                {
                    // With disablePanel false, the panel stays active off-screen after sliding
                    // out.
                    if(disablePanel)
                    {
                        gameObject.SetActive(false);
                    }
                });
            }
            else
            {
                shopTransform.DOAnchorPosX(-300, 0.5f).OnComplete(() =>
                {
                    if (disablePanel)
                    {
                        gameObject.SetActive(false);
                    }
                }); ;
            }

            // Raycasts are blocked at once rather than at the end of the slide, so the panel
            // ignores input while it leaves.
            canvasGroup.blocksRaycasts = false;

            isHidden = true;

            if (OnHide != null)
            {
                OnHide();
            }
        }

        protected void Lock()
        {
            Hide(true);
        }

        /// <summary>
        /// Only true has an effect, hiding and deactivating the panel; false does nothing.
        /// </summary>
        public void SetLocked(bool value)
        {
            if (value)
            {
                Lock();
            }
        }

        protected override void SubscibeToEvents()
        {
            base.SubscibeToEvents();

            GetComponent<TabView>().TabChanged += OnTabChanged;
        }

        protected override void UnsubscibeFromEvents()
        {
            base.UnsubscibeFromEvents();

            GetComponent<TabView>().TabChanged -= OnTabChanged;
        }

        private void OnTabChanged(string tabKey)
        {
            if(tabKey.Equals(SIMPLE_RESOURCE_TAB))
            {

            }
        }

        public void Close()
        {
            if (!isHidden)
            {
                Hide();
            }
        }

        public void SelectTab(string key)
        {
            tabView.SelectTab(key);
        }
    }
}
