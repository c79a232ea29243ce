/*
 * Renders a container chip that can have extra sprite renderers besides the main one, and keeps
 * their sorting order in step with it. Awake records each extra renderer's starting sorting order
 * and active state. The layer-order overrides apply the base change to the main renderer and a
 * matching change to every extra one. OnPutIntoObjectPool uses the recorded values, together with
 * resets of color, transforms and light, to bring the instance back to its Awake state.
 */
using UnityEngine;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View.Chip
{
    public class ContainerBehaviour : AbstractChipBehaviour
    {
        [SerializeField]
        private LightOut light;

        [SerializeField]
        private SpriteRenderer[] additionalRenderers;

        /// <summary>
        /// Parallel to additionalRenderers: index i holds the sorting order that renderer i had in
        /// Awake.
        /// </summary>
        private int[] additionalDefaultRenderers;

        /// <summary>
        /// Also parallel: whether renderer i's object was active in Awake.
        /// </summary>
        private bool[] additionalRenderersEnable;

        protected override void Awake()
        {
            base.Awake();

            int length = additionalRenderers.Length;
            additionalDefaultRenderers = new int[length];
            additionalRenderersEnable = new bool[length];
            for (int i = 0; i < length; i++)
            {
                additionalDefaultRenderers[i] = additionalRenderers[i].sortingOrder;
                additionalRenderersEnable[i] = additionalRenderers[i].gameObject.activeSelf;
            }
        }

        public override void Initialize(BaseChip chip)
        {
            ChipSprites sprites = chipSettings.Value.GetSprites(chip.Type, chip.BonusType);

            spriteRenderer.sprite = sprites.Base;
        }

        public override void OnPutIntoObjectPool()
        {
            base.OnPutIntoObjectPool();

            spriteRenderer.color = Color.white;

            spriteRenderer.enabled = true;

            Vector3 zeroVec = Vector3.zero;
            Vector3 oneVec = Vector3.one;
            Quaternion rotation = Quaternion.Euler(0, 0, 0);

            Transform parentTransform = spriteRenderer.transform.parent;
            parentTransform.localPosition = zeroVec;
            parentTransform.localScale = oneVec;
            parentTransform.localRotation = rotation;

            spriteRenderer.transform.localPosition = zeroVec;
            spriteRenderer.transform.localScale = oneVec;
            spriteRenderer.transform.localRotation = rotation;

            light.ResetValue();

            RestoreOrderInLayer();

            for (int i = 0; i < additionalRenderers.Length; i++)
            {
                SpriteRenderer cached = additionalRenderers[i];
                GameObject localGameObject = cached.gameObject;
                // Each extra renderer is activated or hidden to match the state recorded in Awake,
                // undoing any toggling during use.
                localGameObject.SetActive(additionalRenderersEnable[i]);
                Transform addTransform = localGameObject.transform;
                addTransform.localPosition = zeroVec;
                addTransform.localScale = oneVec;
                addTransform.localRotation = rotation;
            }
        }

        public override void MoveUpOrderInLayer()
        {
            base.MoveUpOrderInLayer();
            // Extra renderers move by 10 along with the base call. For example, an order of 5
            // becomes 15, and MoveDownOrderInLayer brings it back to 5.
            foreach (var additional in additionalRenderers)
                additional.sortingOrder += 10;
        }

        public override void MoveDownOrderInLayer()
        {
            base.MoveDownOrderInLayer();
            foreach (var additional in additionalRenderers)
                additional.sortingOrder -= 10;
        }

        public override void SetOrderInLayer(int value)
        {
            base.SetOrderInLayer(value);
            // Every extra renderer gets exactly this value, so their individual Awake orders are
            // lost until RestoreOrderInLayer.
            foreach (var additional in additionalRenderers)
                additional.sortingOrder = value;
        }

        public override void RestoreOrderInLayer()
        {
            base.RestoreOrderInLayer();
            // Puts each extra renderer back to its Awake order, whatever Move or Set calls came
            // before.
            for (int i = 0; i < additionalRenderers.Length; i++)
                additionalRenderers[i].sortingOrder = additionalDefaultRenderers[i];
        }
    }
}
