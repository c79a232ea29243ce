/*
 * Chip accessory whose sprite comes from the view controller's drop item settings rather than from
 * the chip, and which activates its object in Initialize.
 */
using UnityEngine;
using Discord;
using ValroNex.GameObjectPooling;
using UnityDI;

namespace ValroNex.Match3.View.Chip
{
    public class DropItemAccessoryBehaviour : AccessoryBehaviour, ChipComponent, ChipAnimator, PooledObject
    {
        [Dependency] protected Reference<ViewController> viewCtrl;

        public override void Initialize(BaseChip chip)
        {
            spriteRenderer.sprite = viewCtrl.Value.GetDropItemSettings().Accessory;
            gameObject.SetActive(true);
        }
    }
}
