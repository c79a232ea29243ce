/*
 * Shows one goal's progress as a formatted counter with icon, back, box and fill images, a
 * particle effect and a done animator. InitCounter takes the current and target counts from the
 * goal and records whether updates switch to fill mode. UpdateCounter adds a delta, rewrites the
 * text and checks the goal. In fill mode, each update plays fx if it is not already playing, and
 * the first update swaps the goal and back icons for the fill image. Reaching the target exactly
 * hides the counter and sets the animator's Execute flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class GoalIndicator : BaseMonoBehaviour
    {
        [Header("Counter Settings")]
        [SerializeField]
        private Text counter;
        [SerializeField]
        private string counterFormat;

        [Header("Sprite Settings")]
        [SerializeField]
        private Image image;
        [SerializeField]
        private Image boxImage;
        [SerializeField]
        private Image fillImage;
        [SerializeField]
        private Image backImage;
        [SerializeField]
        private Vector2 backSize;
        [SerializeField]
        private Vector2 hiddenSize;
        [SerializeField]
        private Vector2 backOrdinarySize;
        [SerializeField]
        private Vector2 backHiddenSize;

        [Header("Miscellaneous")]
        [SerializeField]
        private ParticleSystem fx;
        [SerializeField]
        private Animator doneIndicator; 
        [SerializeField]
        private Image[] additionalImages;
        
        private int currentCount;
        private int targetCount;

        private bool shouldFill;
        /// <summary>
        /// Set after the first swap to the fill view, so that swap runs only once.
        /// </summary>
        private bool firstFill;
        
        public void InitCounter(Goal goal, bool shouldFill)
        {
            this.shouldFill = shouldFill;
            currentCount = goal.DoneCount;
            targetCount = goal.TotalCount;
            UpdateCounterText();
        }

        public void UpdateCounter(int delta)
        {
            currentCount += delta;
            UpdateCounterText();
            CheckGoal();
        }

        private void SetCounterEnabled(bool newEnabled)
        {
            counter.gameObject.SetActive(newEnabled);
        }

        private void UpdateCounterText()
        {
            counter.text = string.Format(counterFormat, currentCount, targetCount);
        }

        private void CheckGoal()
        {
            // Done only when the count equals the target exactly. For example, 9 plus a delta of 1
            // with a target of 10 is done.
            var isDone = currentCount == targetCount;
            if (shouldFill)
            {
                if (!fx.isPlaying)
                {
                    fx.Play();
                }
                if (!firstFill)
                {
                    SetFillImageEnabled();                 
                    SetGoalEnabled(false);
                    SetBackIconEnabled(false);
                    firstFill = true;
                }
            }
            if (isDone)
            {                
                SetCounterEnabled(false);
                SetDoneIndicator(true);
            }            
        }

        public void SetDoneIndicator(bool value)
        {
            doneIndicator.SetBool("Execute", value);
        }

        public void SetFillImageEnabled(bool newEnabled = true)
        {
            fillImage.gameObject.SetActive(newEnabled);  
        }

        public void SetGoalIcon(Sprite newSprite)
        {
            SetGoalEnabled();
            image.sprite = newSprite;
            image.SetNativeSize();
        }

        /// <summary>
        /// True selects the hidden sizes for both the icon and its back image. False selects the
        /// back and ordinary sizes.
        /// </summary>
        public void SetGoalSize(bool isExtraHidden)
        {
            image.rectTransform.sizeDelta = isExtraHidden ? hiddenSize : backSize;
            backImage.rectTransform.sizeDelta = isExtraHidden ? backHiddenSize : backOrdinarySize;
        }

        public void SetAdditionalImagesEnabled(bool newEnabled = true)
        {
            for (int i = 0; i < additionalImages.Length; i++)
            {
                additionalImages[i].gameObject.SetActive(newEnabled);
            }
        }

        public void SetBoxIconEnabled(bool newEnabled = true)
        {
            boxImage.gameObject.SetActive(newEnabled);
        }

        /// <summary>
        /// Shows the box, then places the box and fill sprites at the item's offsets at native
        /// size.
        /// </summary>
        public void SetupIndicator(ResourceIcons.Item itemData)
        {
            SetBoxIconEnabled();
            boxImage.sprite = itemData.boxIcon;
            boxImage.transform.localPosition = itemData.boxOffset;
            boxImage.SetNativeSize();
            fillImage.sprite = itemData.fillingIcon;
            fillImage.transform.localPosition = itemData.fillingOffset;
            fillImage.SetNativeSize();
        }

        private void SetGoalEnabled(bool newEnabled = true)
        {
            image.gameObject.SetActive(newEnabled);
        }

        private void SetBackIconEnabled(bool newEnabled = true)
        {
            backImage.gameObject.SetActive(newEnabled);
        }

        /// <summary>
        /// World position of the box image, which GoalsWithCounter hands out through
        /// GetGoalPosition.
        /// </summary>
        public Vector3 BoxPosition { get { return boxImage.transform.position; } }

        public void SetBackSprite(Sprite sprite)
        {
            backImage.sprite = sprite;
            backImage.SetNativeSize();
        }
    }
}
