/*
 * Runs the spin wheel shown inside a PlayOn parent. Show and Hide move the panel between the two
 * points given by SetWheelMovePoints, and while it is visible Update refreshes the price and
 * cooldown texts from WheelFortuneHandler every frame. A spin click either uses the free spin and
 * restarts the cooldown, or buys a spin. The handler then decides the result, and Roll turns the
 * wheel to that sector with a DOTween rotation. The spinning flag blocks new spins and hiding
 * until OnSpinFinished clears it, and a Move prize closes the PlayOn window.
 */
using DG.Tweening;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Match3.WheelFortune;
using ValroNex.Match3.WheelFortune.Info;

namespace ValroNex.Match3.UI
{
    // The wheel of fortune inside the play-on window: a free spin when its cooldown is over, else a
    // spin bought with diamonds; the handler rolls and pays the prize, the wheel turns to it.
    public class WheelFortuneWindow : BaseMonoBehaviour
    {
        [Dependency]
        protected WheelFortuneHandler handler;

        [GetComponentInChildren(ChildName = "Wheel")]
        private RectTransform wheel;
        [GetComponentInChildren(ChildName = "Spin")]
        private Button spinButton;
        [GetComponentInChildren(ChildName = "Back")]
        private Button backButton;
        [GetComponentInChildren(ChildName = "Price")]
        private Text priceText;
        [GetComponentInChildren(ChildName = "Timer")]
        private Text timerText;
        [SerializeField]
        private float spinDuration = 3f;
        [SerializeField]
        private int fullTurns = 4;

        private RectTransform passivePoint;
        private RectTransform activePoint;
        private Animator animator;
        /// <summary>
        /// True from Roll until the rotation's OnComplete, so clicks and Hide during a turn are
        /// ignored.
        /// </summary>
        private bool spinning;

        public bool IsHidden { get; private set; }

        private void Awake()
        {
            BuildUp();
            IsHidden = true;
            spinButton.onClick.AddListener(OnSpinClick);
            backButton.onClick.AddListener(Hide);
        }

        private void Update()
        {
            if (!IsHidden)
            {
                // While a free spin is available the price reads 0 and the timer is blank;
                // otherwise both come from the handler.
                priceText.text = handler.CanSpin ? "0" : handler.GetSpinPrice().ToString();
                timerText.text = handler.CanSpin ? string.Empty : handler.GetRemainingTimeToString();
            }
        }

        /// <summary>
        /// Must be called before Show or Hide can move anything: MoveTo leaves the position
        /// unchanged for a null point.
        /// </summary>
        public void SetWheelMovePoints(RectTransform passive, RectTransform active)
        {
            passivePoint = passive;
            activePoint = active;
        }

        public void Show()
        {
            IsHidden = false;
            gameObject.SetActive(true);
            MoveTo(activePoint);
        }

        public void Hide()
        {
            if (spinning)
            {
                return;
            }
            IsHidden = true;
            MoveTo(passivePoint);
            // PlayOn is looked up on each call; without such a parent the window only moves away.
            var playOn = GetComponentInParent<PlayOn>();
            if (playOn != null)
            {
                playOn.OnWheelFortuneHide();
            }
        }

        public void CacheAnimator()
        {
            // Takes the first Animator on this object or its children and switches it off until
            // RestoreAnimator; if none is found, both calls do nothing.
            animator = GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.enabled = false;
            }
        }

        public void RestoreAnimator()
        {
            if (animator != null)
            {
                animator.enabled = true;
            }
        }

        public void OnClose()
        {
            handler.SaveWheelFortune();
        }

        private void OnSpinClick()
        {
            if (spinning)
            {
                return;
            }
            // Free spin: the handler rolls, the cooldown timer restarts, then the wheel turns.
            if (handler.CanSpin)
            {
                handler.Spin();
                handler.LaunchTimer();
                Roll();
            }
            else
            {
                // Paid spin: rolling and turning happen only in the callback BuySpin is given, and
                // the cooldown timer is not restarted.
                handler.BuySpin(() =>
                {
                    handler.Spin();
                    Roll();
                });
            }
        }

        private void Roll()
        {
            spinning = true;
            int sector;
            WheelFortuneElementType type;
            handler.GetSpinResult(out sector, out type);
            // Example: with fullTurns 4, a sector angle of 45 and sector 3, angle is 1440 + 135 =
            // 1575.
            var angle = fullTurns * 360f + sector * handler.GetSectorAngle();
            // Resetting to zero first makes the rest angle depend only on the sector: turning 1575
            // degrees from zero ends at -135, whatever the previous spin left.
            wheel.localEulerAngles = Vector3.zero;
            // The negative Z angle turns clockwise. FastBeyond360 makes DOTween travel the full
            // 1575 degrees instead of the shortest way, and OutCubic slows the wheel toward the
            // end.
            wheel.DOLocalRotate(new Vector3(0f, 0f, -angle), spinDuration, RotateMode.FastBeyond360)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => OnSpinFinished(type));
        }

        private void OnSpinFinished(WheelFortuneElementType type)
        {
            spinning = false;
            // Only a Move prize closes the PlayOn window; other prizes leave it open.
            if (type == WheelFortuneElementType.Move)
            {
                var playOn = GetComponentInParent<PlayOn>();
                if (playOn != null)
                {
                    playOn.Close();
                }
            }
        }

        private void MoveTo(RectTransform point)
        {
            if (point != null)
            {
                transform.position = point.position;
            }
        }
    }
}
