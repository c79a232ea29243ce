/*
 * Thin wrapper for a level marker: SetActive toggles its GameObject, SetReady shows or hides the
 * ready image, and the serialized RectTransform is exposed read-only.
 */
using UnityEngine;
using UnityEngine.UI;

using ValroNex;

public class LevelIndicator : BaseMonoBehaviour {

	[SerializeField] private Image readyImage;
    [SerializeField] private RectTransform cachedRectTransform;

    public RectTransform CachedRectTransform { get { return cachedRectTransform; } }

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}

	public void SetReady(bool ready) {
		readyImage.gameObject.SetActive(ready);
	}
}
