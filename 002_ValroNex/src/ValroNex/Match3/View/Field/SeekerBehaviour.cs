/*
 * Drives a seeker that flies from its position to a target point. Initialize starts its glow
 * effects, sets the body and wing sprites from the chip settings, and builds waypoints from the
 * flightPath curve. LookAt turns the seeker toward the first waypoint, Fly moves it along a
 * Catmull-Rom path while turning it to face its motion, and Explode ends the flight with particles
 * and an animator trigger. The calls depend on that order, since LookAt and Fly read the waypoints
 * that Initialize stores. OnPutIntoObjectPool stops all effects and restores sprite opacity for
 * reuse.
 */
using System;
using UnityDI;
using UnityEngine;
using DG.Tweening;
using Discord;

namespace ValroNex.Match3.View.Field
{
    public class SeekerBehaviour : BaseMonoBehaviour, Seeker, GameObjectPooling.PooledObject
    {
        #region Fields & Serialized Fields

        [Dependency]
        protected Reference<Settings.Graphics.ChipSettings> settings;

        /// <summary>
        /// Extra rotation in degrees about z, added to every facing rotation of the seeker. The
        /// selection gizmo shows it as a line through the object.
        /// </summary>
        [SerializeField]
        protected float angleShift;

        /// <summary>
        /// Local position given to the child named Container, both in the editor through OnValidate
        /// and at runtime in Initialize.
        /// </summary>
        [SerializeField]
        protected Vector3 containerOffset;

        [SerializeField]
        protected Animator animator;

        /// <summary>
        /// Only the inner keys become waypoints. Each key's time scales the straight distance to
        /// the target, and its value shifts the point sideways from that line.
        /// </summary>
        [Tooltip("Кривая движения бабочки к цели.\n" +
                 "- Горизонтальная ось - шкала времени. Время последнего ключа на прямой должно соответствовать " +
                 "значению AnimationDurationSettings->Field->Seeker->Duration 2.\n" +
                 "- Вертикальная ось - отклонение влево и вправо (в случаях если значение >0 и <0 соответственно) " +
                 "от прямой движения.\n\n" +
                 "Рекомендации:\n" +
                 "- Значения первого и последнего ключей не используются в вычислениях, но для наглядности лучше " +
                 "держать эти значения, равными 0.\n" +
                 "- Не изменять тангенсы первого и последнего ключей\n" +
                 "- Кривая в точке, где находится ключ, должна быть выпуклой или вогнутой")]
        [SerializeField]
        protected AnimationCurve flightPath;

        #region Sprites:

        [Header("Sprites: ")]
        [SerializeField]
        protected SpriteRenderer body;

        [SerializeField]
        protected SpriteRenderer leftWing;

        [SerializeField]
        protected SpriteRenderer rightWing;

        #endregion

        #region FX:

        [Header("Fx: ")]
        [SerializeField]
        protected ParticleSystem trail;

        [SerializeField]
        protected ParticleSystem explosion;

        [SerializeField]
        protected ParticleSystem light;

        [SerializeField]
        protected ParticleSystem glowRound;

        [Space]
        [SerializeField]
        protected ParticleSystem[] additionalFX;

        #endregion

        /// <summary>
        /// Filled by Initialize. The last entry is the target, and the entries before it come from
        /// the inner curve keys.
        /// </summary>
        private Vector3[] wayPoints;

        #endregion

        #region Unity events

        private void Awake()
        {
            BuildUp();
        }

        #endregion

        #region Seeker implementation

        public GameObject GameObject
        {
            get => gameObject;
        }
        
        private void OnDrawGizmosSelected()
        {
            // (sin a, cos a) is the unit vector at angleShift degrees from up. So 0 draws a
            // vertical line and 90 a horizontal one, each two units long.
            var vector = new Vector3((float)Math.Sin(Math.PI * angleShift / 180), (float)Math.Cos(Math.PI * angleShift / 180));

            Gizmos.DrawLine(transform.position - vector, transform.position + vector);
        }

        private void OnValidate()
        {
            // Runs when serialized values change in the editor, so the Container offset is visible
            // without entering play mode.
            var containter = transform.Find("Container");
            if (containter != null)
            {
                containter.localPosition = containerOffset;
            }
        }

        public void Initialize(BaseChip chip, Vector2 toLocalPosition)
        {
            glowRound.Play();

            foreach (var emitter in additionalFX)
            {
                emitter.Play();
            }

            var containter = CachedTransform.Find("Container");
            if (containter != null)
            {
                containter.localPosition = containerOffset;
            }

            var sprites = settings.Value.GetSeekerSprites(chip);

            body.sprite = sprites.Body;
            leftWing.sprite = sprites.LeftWing;
            rightWing.sprite = sprites.RightWing;

            // The path starts from the current local position, so the seeker must already be
            // placed before Initialize.
            wayPoints = CalculateFlyPath(toLocalPosition);
        }

        public void LookAt(float duration)
        {
            Vector2 lookPoint = wayPoints[0];
            Vector2 vectorToTarget = lookPoint - (Vector2)CachedTransform.localPosition;
            Debug.DrawRay(CachedTransform.position, vectorToTarget.normalized, Color.cyan, 5f);

            // Vector2.Angle is unsigned (0 to 180), so the side is chosen by comparing x. A target
            // to the left or straight above gives +1, which is a counter-clockwise turn.
            var angle = Vector2.Angle(Vector2.up, vectorToTarget);
            // Example: a target straight to the right gives angle 90 and sign -1, so the rotation
            // is -90 plus angleShift, which turns the up axis to point right.
            var baseAngleShift = lookPoint.x <= CachedTransform.localPosition.x ? 1f : -1f;
            CachedTransform.DORotate(new Vector3(0, 0, baseAngleShift * angle + angleShift), duration);
        }

        public void Fly(float duration)
        {
            trail.Play();

            // Captured by the update callback, so each frame's facing comes from the step just
            // taken.
            var lastPosition = CachedTransform.position;
            // PathMode.Ignore leaves orientation to the callback, and 5 is the path resolution per
            // curved segment.
            CachedTransform.DOLocalPath(wayPoints, duration, PathType.CatmullRom, PathMode.Ignore, 5, gizmoColor: Color.green)
                .OnUpdate(() => {
                    // Points the up axis along the movement since the previous update, then
                    // re-applies angleShift about z as LookAt does.
                    CachedTransform.up = (CachedTransform.position - lastPosition).normalized;
                    CachedTransform.rotation = Quaternion.Euler(CachedTransform.eulerAngles + Vector3.forward * angleShift);

                    lastPosition = CachedTransform.position;
                });
        }

        protected Vector3[] CalculateFlyPath(Vector3 toLocalPosition)
        {
            // One entry per key, minus one. Keys 1 to length-2 give the inner points and the last
            // slot holds the target, so flightPath needs at least two keys.
            var wayPoints = new Vector3[flightPath.length - 1];
            wayPoints[wayPoints.Length - 1] = toLocalPosition;

            var direction = toLocalPosition - CachedTransform.localPosition;
            var directionLength = direction.magnitude;
            direction.Normalize();
            // The normal is the direction turned 90 degrees counter-clockwise, so positive curve
            // values bend the path to the left of travel.
            var normal = Quaternion.Euler(0, 0, 90) * direction;

            for (int i = 1; i < flightPath.length - 1; i++)
            {
                wayPoints[i - 1] = CachedTransform.localPosition;
                // Example: start (0,0,0), target (4,0,0), key time 0.5 and value 1 give direction
                // (1,0,0), normal (0,1,0) and waypoint (2,1,0).
                wayPoints[i - 1] += direction * (flightPath[i].time * directionLength);
                wayPoints[i - 1] += normal * flightPath[i].value;
            }

            return wayPoints;
        }

        public void Explode()
        {
            trail.Stop();
            explosion.Play();
            light.Play();
            // The animator controller needs a trigger parameter named Explode for this call to
            // have an effect.
            animator.SetTrigger("Explode");
        }

        public void OnGetFromObjectPool() { }

        public void OnPutIntoObjectPool()
        {
            trail.Stop();
            explosion.Stop();
            glowRound.Stop();
            light.Stop();

            foreach (var emitter in additionalFX)
            {
                emitter.Stop();
            }

            {
                // Restores full alpha on the body and both wings while keeping their RGB, so a
                // reused seeker is opaque even if it was faded.
                var color = body.color;
                color.a = 1;
                body.color = color;

                color = leftWing.color;
                color.a = 1;
                leftWing.color = color;

                color = rightWing.color;
                color.a = 1;
                rightWing.color = color;
            }
        }
        #endregion
    }
}
