/*
 * Floating text effect that is returned to a GameObjectPool when it finishes. Show places the text
 * and moves it 100 units up linearly over the total time; when that move completes, the object
 * goes back to the pool. After the delay, the text and outline fade to transparent over the
 * remaining time. Awake captures the prefab's text colour, outline colour and font size, so
 * optional fields left unset fall back to them.
 */
using DG.Tweening;
using UnityDI;
using ValroNex;
using ValroNex.GameObjectPooling;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

public class PopupText : BaseMonoBehaviour
{
	[GetComponent(ComponentLocation.Self)]
	protected Text text;
    
    [GetComponent(ComponentLocation.Self)]
    protected RectTransform rectTransform;

    [GetComponent(ComponentLocation.Self)]
    protected Outline outline;

    [Dependency]
	protected GameObjectPool objectPool;

	private Color defaultTextColor;
	private Color startOutlineColor;
	private int startFontSize;

	public PopupText()
	{
	}

    public void Awake()
    {
		this.BuildUp();
        // Must run after BuildUp, which fills the component references used here.
        defaultTextColor = text.color;
        startOutlineColor = outline.effectColor;
        startFontSize = text.fontSize;
    }

    public void Show(PopupData data)
	{
		// With the defaults, time 2 and delay 0.5 give a 1.5 second fade that ends together with
		// the move.
		float time = data.time ?? 2f;
		float delay = data.delay ?? 0.5f;
		Color textColor = data.textColor ?? defaultTextColor;
		// Not nullable, so the short constructor leaves it as default(Color), all zeros, and the
		// outline is transparent from the start.
		Color outlineColor = data.outlineColor;
		int fontSize = data.fontSize ?? startFontSize;

		text.color = textColor;
		text.text = data.text;
        rectTransform.localPosition = data.position;
		// Ending on the move rather than on the fade means pooling happens at exactly time
		// seconds, even if delay is greater than time.
		rectTransform.DOLocalMoveY(data.position.y + 100, time).SetEase(Ease.Linear).OnComplete(() => objectPool.Put(gameObject));
		outline.effectColor = outlineColor;
		text.fontSize = fontSize;

		DoAfterDelay(delay, () =>
		{
			// The text fades toward transparent white rather than toward its own colour, so
			// coloured text also shifts toward white while it fades.
			text.DOColor(new Color(1, 1, 1, 0), time - delay).SetEase(Ease.Linear);
			outline.DOColor(new Color(outlineColor.r, outlineColor.g, outlineColor.b, 0), time - delay).SetEase(Ease.Linear);
		});
	}

	public class PopupData
	{
		public string text;
		public Vector2 position;
		public Color? textColor;
		public Color outlineColor;
		public float? time, delay;
		public int? fontSize;

		public PopupData(string text, Vector2 position, Color textColor, Color outlineColor, float time, float delay, int fontSize)
		{
			this.text = text;
			this.position = position;
			this.textColor = textColor;
			this.outlineColor = outlineColor;
			this.time = time;
			this.delay = delay;
			this.fontSize = fontSize;
		}

		/// <summary>
		/// Leaves textColor, time, delay and fontSize null so that Show uses its defaults.
		/// </summary>
		public PopupData(string text, Vector2 position)
		{
			this.text = text;
			this.position = position;
		}
	}
}
