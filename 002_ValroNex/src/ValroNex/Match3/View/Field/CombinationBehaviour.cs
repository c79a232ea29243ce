/*
 * Shows two chips merging into one combination. InitChips takes each chip's base and accessory
 * sprites from the injected chip settings, and PlaceChips puts the two base sprites at their
 * source cells. Combine tweens both sprites to the combination's origin, and Glow plays two
 * particle systems and hides the base sprites halfway through. OnPutIntoObjectPool undoes these
 * visibility changes so a pooled instance starts from the same state when it is reused.
 */
using System;
using UnityDI;
using UnityEngine;
using DG.Tweening;
using Discord;

namespace ValroNex.Match3.View.Field
{
    public class CombinationBehaviour : BaseMonoBehaviour, Combination, GameObjectPooling.PooledObject
    {
        #region Dependencies

        [Dependency]
        protected Reference<Settings.Graphics.ChipSettings> settings;

        #endregion

        #region Serialized Fields

        [SerializeField]
        private SpriteRenderer firstSprite;

        [SerializeField]
        private SpriteRenderer firstAddSprite;

        [Space]
        [SerializeField]
        private SpriteRenderer secondSprite;

        [SerializeField]
        private SpriteRenderer secondAddSprite;

        [Space, SerializeField]
        private ParticleSystem glowOne;

        [SerializeField]
        private ParticleSystem glowTwo;

        #endregion

        #region Unity events

        private void Awake()
        {
            BuildUp();
        }

        #endregion

        public GameObject GameObject
        {
            get => gameObject;
        }

        public void Place(Vector2 point)
        {
            // Converting the Vector2 to a Vector3 sets the local z to 0.
            CachedTransform.localPosition = point;
        }

        public void InitChips(BaseChip one, BaseChip two)
        {
            Settings.Graphics.ChipSprites chipSprites1 = settings.Value.GetSprites(one.Type, one.BonusType);
            Settings.Graphics.ChipSprites chipSprites2 = settings.Value.GetSprites(two.Type, two.BonusType);

            firstSprite.sprite = chipSprites1.Base;
            secondSprite.sprite = chipSprites2.Base;

            // The accessory objects are only ever switched on here, so a chip without an accessory
            // relies on OnPutIntoObjectPool having switched them off.
            if (chipSprites1.Accessory != null)
            {
                firstAddSprite.gameObject.SetActive(true);
                firstAddSprite.sprite = chipSprites1.Accessory;
            }

            if (chipSprites2.Accessory != null)
            {
                secondAddSprite.gameObject.SetActive(true);
                secondAddSprite.sprite = chipSprites2.Accessory;
            }
        }

        public void PlaceChips(Vector2 one, Vector2 two)
        {
            // Each base sprite starts at the combination's local position minus the given vector.
            // For example, a combination at (2,3) with one = (1,3) puts the first sprite at (1,0),
            // and Combine later brings it to (0,0).
            firstSprite.transform.localPosition = CachedTransform.transform.localPosition - (Vector3) one;
            secondSprite.transform.localPosition = CachedTransform.transform.localPosition - (Vector3) two;
        }

        public void Combine(float time)
        {
            firstSprite.transform.DOLocalMove(Vector3.zero, time);
            secondSprite.transform.DOLocalMove(Vector3.zero, time);
        }

        public void Hide()
        {
            firstSprite.gameObject.SetActive(false);
            secondSprite.gameObject.SetActive(false);
        }

        public void Glow(float time)
        {
            glowOne.Play();
            glowTwo.Play();

            // With time 1 the base sprites disappear at 0.5 while the glow keeps playing. Hide
            // does not touch the accessory sprites.
            DoAfterDelay(time / 2, Hide);
        }

        public void OnGetFromObjectPool() { }

        public void OnPutIntoObjectPool()
        {
            glowOne.Stop();
            glowTwo.Stop();

            // Reverses Hide and switches the accessories off, so the next InitChips enables only
            // the ones its chips need.
            firstSprite.gameObject.SetActive(true);
            secondSprite.gameObject.SetActive(true);

            firstAddSprite.gameObject.SetActive(false);
            secondAddSprite.gameObject.SetActive(false);
        }
    }
}
