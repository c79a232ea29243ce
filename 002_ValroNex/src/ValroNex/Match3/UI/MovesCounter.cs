/*
 * Shows the remaining moves and pulses the number when moves run low. UpdateState writes the count
 * and calls UpdateDanger. That starts a looping punch-scale tween and the danger particles while
 * danger is flagged and the moves are between 1 and the threshold, and otherwise stops both and
 * resets the scale. A non-null pulseTweener means the pulse is running.
 */
using ValroNex.Match3.Settings;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ValroNex.Match3.UI
{
    public class MovesCounter : BaseMonoBehaviour, OrientationChangedListener
    {
        [Dependency]
        private Match3Settings settings;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Count")]
        private Text movesCount;
        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "DangerFX")]
        private ParticleSystem dangerEmitter;

        [Header("Count Pulsing Settings")]
        [SerializeField]
        private Vector3 strenght;
        [SerializeField]
        private float duration;
        private Tweener pulseTweener;

        void Awake()
        {
            BuildUp();
        }

        public void UpdateState(int moves, bool notifyDanger)
        {
            movesCount.text = moves.ToString();
            UpdateDanger(moves, notifyDanger);
        }

        public void BuildFrom(GameObject other)
        {
            var countComponent = other.GetComponent<MovesCounter>();
            movesCount.text = countComponent.movesCount.text;
        }

        public Vector3 GetCountPosition()
        {
            return movesCount.transform.position;
        }

        private void UpdateDanger(int moves, bool notifyDanger)
        {
            // With a threshold of 5, 3 moves pulse, while 0 or 6 moves stop the pulse.
            if (notifyDanger && moves > 0 && moves <= settings.DangerMovesThreshold)
            {
                StartPulse();
            }
            else
            {
                StopPulse();
            }
        }

        private void StartPulse()
        {
            // The guard keeps repeated danger updates from stacking a second looping tween.
            if (pulseTweener == null)
            {
                // SetLoops(-1) repeats until KillTweener runs, and OnStart plays the emitter when
                // the tween starts.
                pulseTweener = movesCount.transform.DOPunchScale(strenght, duration).SetLoops(-1)
                    .OnStart(dangerEmitter.Play);
            }
        }

        private void StopPulse()
        {
            KillTweener();
            dangerEmitter.Stop();
            // Killing the tween mid-punch can leave a partial scale, so the scale is reset to one.
            movesCount.transform.localScale = Vector3.one;
        }

        private void KillTweener()
        {
            if (pulseTweener != null)
            {
                pulseTweener.Kill();
                pulseTweener = null;
            }
        }
    }
}
