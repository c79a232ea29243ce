/*
 * Panel that opens and closes a level with its goals and the dog preview. ShowStart and ShowEnding
 * choose the start or end content. Show activates the panel and dog camera, fires PanelShow and
 * stores two callbacks. StateReporter exit events drive the rest. Leaving PanelShow runs onShowEnd
 * once to play a dog greeting. Leaving PanelHide clears isShowing, hides the panel and dog, and
 * runs onFinish once. Calling Show again before PanelHide has been left throws
 * InvalidOperationException.
 */
using System;
using Discord;
using ValroNex.Match3.UI.StartLevel;
using ValroNex.UI;
using ValroNex.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ValroNex.Match3.UI
{
    public class LevelInfo : PanelBehaviour, StateReporter.IStateExitHandler
    {
        [Dependency] protected Reference<DogUIPreview> dogUIPreview;

        [SerializeField]
        private GameObject levelStartObject;
        [SerializeField]
        private GameObject levelEndObject;
        
        [GetComponentInChildren]
        private Animator animator;
        [GetComponentInChildren]
        private GoalsSectionBehaviour goalsSection;
        [GetComponentInChildren]
        private CanvasGroup canvasGroup;

        private bool isShowing;
        private Action onFinish; //call after window hidden
        private Action onShowEnd; //call after show animation ended
        private GameObject root;
        private DogUIPreview dog;
        private bool isFinish;
        /// <summary>
        /// Greetings ShowEnding picks from at random.
        /// </summary>
        private DogUIPreview.GreetingAnimations[] dogType = new[]
        {
            DogUIPreview.GreetingAnimations.Barks,
            DogUIPreview.GreetingAnimations.Surprised,
        };

        protected override void Awake()
        {
            base.Awake();
            // Dog cached in Awake for the greeting calls.
            dog = dogUIPreview.Value;
            root = gameObject;
        }

        private void ShowRoot(bool newShow)
        {
            root.SetActive(newShow);
        }
        
        public void Initialize(ReadOnlyArray<Goal> allGoals)
        {
            if (goalsSection != null)
            {
                goalsSection.ShowRewards();
            }
        }

        private void Show(Action onComplete, Action onShowEnded = null)
        {
            // isShowing is cleared only when the PanelHide state is left.
            Check.False<InvalidOperationException>(isShowing, "Level info is already showing");
            isShowing = true;
            ShowRoot(true);
            canvasGroup.alpha = 1;
            dogUIPreview.Value.ForcedActivateCamera();
            dog.ShowStaticAnim();
            animator.SetTrigger("PanelShow");
            onFinish = onComplete;
            onShowEnd = onShowEnded;
        }

        public void OnStateExited(int nameHash)
        {
            // The name hashes are computed on each call and compared with the exited state's hash.
            if (Animator.StringToHash("PanelShow") == nameHash)
            {
                if (onShowEnd != null)
                {
                    onShowEnd();
                    onShowEnd = null;
                }
            }
            else if (Animator.StringToHash("PanelHide") == nameHash)
            {
                isShowing = false;
                ShowRoot(false);
                canvasGroup.alpha = 0;
                dogUIPreview.Value.Deactivate();
                if (onFinish != null)
                {
                    onFinish();
                    onFinish = null;
                }
            }
        }

        public void ShowStart(bool shouldShowStart, Action onComplete)
        {
            levelStartObject.SetActive(true);
            levelEndObject.SetActive(false);
            isFinish = false;
            // When the start is skipped, the panel never shows and onComplete runs at once; a null
            // onComplete is allowed.
            if (shouldShowStart)
            {
                Show(onComplete, onShowEnded: () =>
                {
                    dog.ShowGreetingForcibly(DogUIPreview.GreetingAnimations.Random);
                });
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        }

        public void ShowEnding(Action onComplete)
        {
            levelStartObject.SetActive(false);
            levelEndObject.SetActive(true);
            isFinish = true;
            // The int overload of Random.Range excludes its maximum, so with two entries the index
            // is 0 or 1.
            var randomDog = Random.Range(0, dogType.Length);
            Show(onComplete, onShowEnded: () =>
            {
                dog.ShowGreetingForcibly(dogType[randomDog]);
            });
        }

        public override void BuildFrom(GameObject other)
        {
            base.BuildFrom(other);
            var source = other.GetComponent<LevelInfo>();
            
            // Copies the goals section from the source panel's section.
            goalsSection.BuildFrom(source.goalsSection.gameObject);
        }
    }
}
