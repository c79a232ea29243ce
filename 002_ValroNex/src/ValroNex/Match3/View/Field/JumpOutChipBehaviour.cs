/*
 * Animates a chip that leaps out of the field. Init shows the chip's base sprite at a start
 * position and starts its particle emitter. Jump throws the chip sideways, up and then far down
 * with random spread and growth, and JumpScreen sends it toward a random point in the main
 * camera's view. Init must run before Jump, because Jump spreads sideways in proportion to the
 * stored start x.
 */
using System;
using UnityEngine;
using UnityDI;
using DG.Tweening;
using Discord;

namespace ValroNex.Match3.View.Field
{
    public class JumpOutChipBehaviour : BaseMonoBehaviour, JumpOutChip, GameObjectPooling.PooledObject
    {
        #region Fields

        private Vector3 initialPosition;

        #endregion

        #region Dependencies

        [Dependency]
        private Reference<Match3.Settings.Graphics.ChipSettings> chipSettings;

        [GetComponent(ComponentLocation.Self)]
        private SpriteRenderer sprite;

        [GetComponent(ComponentLocation.Self)]
        private ParticleSystem emitter;

        [GetComponent(ComponentLocation.Self)]
        private TrailRenderer trail;

        #endregion

        #region Unity events

        private void Awake()
        {
            BuildUp();
        }

        #endregion

        #region JumpOutChip implementation

        public GameObject GameObject
        {
            get => gameObject;
        }

        public void Init(BaseChip chip, Vector3 position)
        {
            transform.localPosition = position;
            initialPosition = position;

            var sprites = chipSettings.Value.GetSprites(chip.Type, chip.BonusType);
            sprite.sprite = sprites.Base;

            emitter.Play();
        }

        public void Jump(float time)
        {
            // height is 1 plus three times a random value, rounded, so it lies between 1 and 4. A
            // random value of 0.6 gives 1.8, which rounds to 2, so height is 3.
            var height = 1 + (int) Math.Round((double) (3.0f * UnityEngine.Random.value));
            // The horizontal spread grows with the start x. For example, x = 0.4 with both random
            // values at 0.5 gives 0.4 * 5 * 1 + 0 = 2.
            var shift = new Vector2(initialPosition.x * 5 * (0.5f + UnityEngine.Random.value) 
                + (0.5f - UnityEngine.Random.value), 0);

            var halfHeight = new Vector2(0,
                height + 2 * (0.5f - UnityEngine.Random.value));
            // The three blendable tweens add up, so the net vertical move is endHeight. The rise
            // by halfHeight is cancelled by the later move of endHeight - halfHeight, so height 3
            // ends 14 units lower.
            var endHeight = new Vector2(0, -20 + 2 * height);

            transform.position += Vector3.back * 3.5f;

            CachedTransform.DOBlendableLocalMoveBy(shift, time).SetEase(Ease.OutQuart);
            CachedTransform.DOBlendableLocalMoveBy(halfHeight, time / 2).SetEase(Ease.OutCubic);
            CachedTransform.DOBlendableLocalMoveBy(endHeight - halfHeight, time).SetEase(Ease.InCubic);

            // Scales uniformly to height over half the time, so higher jumps also draw the chip
            // larger.
            CachedTransform.DOScale(height, time / 2);
        }

        public void JumpScreen(float time)
        {
            var leftBottom = Camera.main.ViewportToWorldPoint(Vector3.zero);
            var rightBottom = Camera.main.ViewportToWorldPoint(Vector3.one);

            // Only the x and y of the viewport corners (0,0) and (1,1) are used. The target z is
            // the negated current world z.
            var point = new Vector3(UnityEngine.Random.Range(leftBottom.x, rightBottom.x),
                UnityEngine.Random.Range(leftBottom.y, rightBottom.y), -CachedTransform.transform.position.z);

            var shift = point - CachedTransform.position;

            CachedTransform.DOBlendableMoveBy(shift, time).SetEase(Ease.Linear);
        }

        public void OnGetFromObjectPool() { }

        public void OnPutIntoObjectPool()
        {
            // Clearing the trail keeps a reused instance from drawing a line out of its old
            // position.
            emitter.Stop();
            trail.Clear();
        }
        #endregion
    }
}
