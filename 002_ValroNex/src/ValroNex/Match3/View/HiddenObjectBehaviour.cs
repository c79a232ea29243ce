/*
 * Displays a hidden-object goal sprite on the field. Initialize sets the sprite from goal
 * settings, applies a uniform scale of InvertedSize, and sets the rotation around z from the
 * object's settings.
 */
using UnityEngine;
using Discord;
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View
{
  public class HiddenObjectBehaviour : BaseMonoBehaviour, HiddenObject
  {
    [UnityDI.Dependency]
    protected Reference<GoalSettings> settings;

    [GetComponentInChildren]
    protected SpriteRenderer spriteRenderer;

    /// <summary>
    /// BuildUp is called before spriteRenderer or settings are used in Initialize.
    /// </summary>
    void Awake() {
      BuildUp();
    }
    public void Initialize(PositionMechanics.HiddenObjects.HiddenObject hiddenObject) {
      spriteRenderer.sprite = settings.Value.GetExtraGoalSprite();
      CachedTransform.localScale = Vector3.one * hiddenObject.Settings.InvertedSize;
      CachedTransform.localEulerAngles = new Vector3(0f, 0f, hiddenObject.Settings.Rotation);
    }
    public void Destroy() {
      BaseMonoBehaviour.Destroy(this.gameObject);
    }
  }
}
