/*
 * Drives a sprite's "_Bright" shader value from a serialized 0–1 slider. The value is pushed
 * through a MaterialPropertyBlock, and the sprite's sorting order is bumped while the value is
 * non-zero. Update watches for changes, including edits in the editor because of
 * ExecuteInEditMode, and applies them. ResetValue restores the value captured at Start.
 */
using System;
using UnityEngine;
using Discord;

namespace ValroNex
{
  [ExecuteInEditMode]
  public class LightOut: BaseMonoBehaviour
  {
    [SerializeField, Range(0f, 1f)]
    private float value = new float();
    /// <summary>
    /// Value already applied to the renderer; Update compares against it to detect a change.
    /// </summary>
    private float lastValue;
    private float startValue;
    [SerializeField, Tooltip("Move sprite between layer orders to preserve batch-breacking. If value != 0, sprite renderer gets additional order in layer.")]
    private int additionalOrderInLayer = new int();
    private MaterialPropertyBlock propertyBlock;

    [GetComponent(ComponentLocation.Self)]
    protected SpriteRenderer renderer;

    void Start() {
      BuildUp();
      startValue = value;
      lastValue = value;
      CreatePropertyBlock();
      UpdatePropertyBlock();
    }

    void Update() {
      if (value != lastValue) {
        UpdatePropertyBlock();
        // The old value must be passed before lastValue is overwritten, because the sorting shift
        // depends on crossing zero.
        UpdateOrderInLayer(lastValue, value);
        lastValue = value;
      }
    }

    [ContextMenu("Create Property Block")]
    private void CreatePropertyBlock() {
      propertyBlock = new MaterialPropertyBlock();
    }

    /// <summary>
    /// Shifts sorting order only when the value crosses zero. For example, with
    /// additionalOrderInLayer 5 and order 10, going from 0 to 0.4 gives 15, going from 0.4 to 0.7
    /// keeps 15, and going from 0.7 to 0 returns 10.
    /// </summary>
    private void UpdateOrderInLayer(float lastValue, float newValue) {
      Check.True(newValue != lastValue, "Value {0} doesn't changed", newValue);
      if (newValue == 0) {
        renderer.sortingOrder -= additionalOrderInLayer;
      }
      else if (lastValue == 0) {
        renderer.sortingOrder += additionalOrderInLayer;
      }
    }

    private void UpdatePropertyBlock() {
      // Reading the block first keeps any other properties already set on the renderer when
      // "_Bright" is written back.
      renderer.GetPropertyBlock(propertyBlock);
      propertyBlock.SetFloat("_Bright", value);
      renderer.SetPropertyBlock(propertyBlock);
    }

    public void ResetValue() {
      value = startValue;
    }
  }
}
