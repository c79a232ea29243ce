/*
 * Shows the player's coin count and slides the panel into view. Start lifts the object by
 * hideHeightOffset and hides root. ShowPanel reactivates root and tweens the object back down by
 * the same offset over the configured appearance duration. The count lives in coinsCount, and the
 * text is rewritten from it on every set or change. BuildFrom copies both the count and the text
 * from another panel.
 */
using DG.Tweening;
using Discord;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class CoinsPanel : BaseMonoBehaviour, OrientationChangedListener
    {
        [GetComponentInChildren(ChildName = "Coins Sprite")]
        private Image coinsSprite;
        [GetComponentInChildren(ChildName = "Coins Text")] 
        private Text coinsText;

        private int coinsCount;

        [SerializeField]
        private float hideHeightOffset;
        [SerializeField]
        private RectTransform root;
        
        [Dependency] 
        private Reference<AnimationDurationSettings> animSettings;

        private int CoinsCount
        {
            get { return coinsCount; }
            set { coinsCount = value; }
        }

        private string CoinsText
        {
            get { return coinsText.text; }
            set { coinsText.text = value; }
        }

        public void Awake()
        {
            BuildUp();
        }

        public void Start()
        {
            // Lifts the panel by hideHeightOffset, so an offset of 100 holds it 100 units above
            // its layout position until ShowPanel moves it back.
            this.gameObject.transform.position += Vector3.up * hideHeightOffset ;
            Show(false);
        }

        public void BuildFrom(GameObject other)
        {
            var cp = other.GetComponent<CoinsPanel>();
            CoinsCount = cp.CoinsCount;
            CoinsText = cp.CoinsText;
        }

        /// <summary>
        /// World position of the coin sprite, for callers that need a point on the coin icon.
        /// </summary>
        public Vector3 GetCoinPosition()
        {
            return coinsSprite.gameObject.transform.position;
        }

        private void UpdateCoinsText()
        {
            CoinsText = (coinsCount).ToString();
        }

        public void SetCoinsCount(int count)
        {
            CoinsCount = count;
            UpdateCoinsText();
        }

        /// <summary>
        /// The delta may be negative, so 50 with a delta of -20 shows 30.
        /// </summary>
        public void UpdateCoinsCount(int delta)
        {
            CoinsCount += delta;
            UpdateCoinsText();
        }
        public void ShowPanel() 
        {
            Show(true);
            // The target is taken from the position at call time, so the move lands on the layout
            // position only after Start has lifted the panel.
            transform.DOMove(transform.position - Vector3.up * hideHeightOffset, animSettings.Value.CoinsPanelAppearance);
        }
        void Show(bool newShow)
        {
            root.gameObject.SetActive(newShow);
        }
    }
}
