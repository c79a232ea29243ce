/*
 * Gives a drop-item chip its sprite and readies the instance for reuse. Initialize ignores the
 * chip and uses the sprite from the view controller's drop-item settings. After the base reset,
 * OnPutIntoObjectPool restores white color and enables the renderer. It also resets local
 * position, scale and rotation on the sprite and its parent, and rebinds the Animator so the next
 * user starts from the default state.
 */
using UnityEngine;
using UnityDI;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View.Chip
{
    public class DropItemContainerBehaviour : AbstractChipBehaviour
    {
        [Dependency]
        protected Discord.Reference<ViewController> viewCtrl;

        //*******************************************************************
        //	ChipComponent
        //*******************************************************************
        public override void Initialize(BaseChip chip)
        {
            // The sprite is read from settings on every Initialize, so all drop items share it.
            spriteRenderer.sprite = viewCtrl.Value.GetDropItemSettings().Sprite;
        }

        //*******************************************************************
        //	PooledObject
        //*******************************************************************
        public override void OnPutIntoObjectPool()
        {
            base.OnPutIntoObjectPool();

            spriteRenderer.color = Color.white;

            // Re-enabled so the next use is visible even if the renderer was turned off during
            // this one.
            spriteRenderer.enabled = true;

            Transform parentTransform = spriteRenderer.transform.parent;
            parentTransform.localPosition = Vector3.zero;
            parentTransform.localScale = Vector3.one;
            parentTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);

            spriteRenderer.transform.localPosition = Vector3.zero;
            spriteRenderer.transform.localScale = Vector3.one;
            spriteRenderer.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

            Animator.Rebind();
        }
    }
}
