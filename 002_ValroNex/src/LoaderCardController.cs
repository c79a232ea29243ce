/*
 * Spawns loader cards at a fixed interval while spawning is enabled and fewer than maxCards are
 * alive, and tracks each card until it reports that it is hidden, at which point it is destroyed.
 * Each card flies in from a point on a circle around the screen center to a random spot in the
 * middle 60% of the screen; the first card goes to the exact center. Sprite indices not used by a
 * live card are preferred. When the set is full and no card sees interaction for cardFlyOutTimeout
 * seconds, all cards fly outward, and leaving the screen makes them hide.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValroNex;

public class LoaderCardController : MonoBehaviour
{
	[SerializeField]
	private GameObject cardPrefab;

	[SerializeField]
	private Sprite[] sprites;

	public bool SpawnEnabled { get; set; }

	[SerializeField]
	private int maxCards = 10;

	[SerializeField]
	private int cardTimeout;

	[SerializeField]
	private int cardFlyOutTimeout;

	private List<LoaderCard> currentCards = new List<LoaderCard>();

	private HashSet<int> usedSpriteIndices = new HashSet<int>();

	private bool isFirstCard = true;

	private float timeSinceLastInteraction;

	private void Start()
	{
		StartCoroutine(SpawnCoroutine());
	}

	private System.Collections.IEnumerator SpawnCoroutine()
	{
		while (true)
		{
			if (currentCards.Count < maxCards && SpawnEnabled)
			{
				SpawnCard();
			}
			// The wait runs even when nothing was spawned, so at most one card appears per
			// cardTimeout seconds.
			yield return new WaitForSeconds(cardTimeout);
		}
	}

	public void FlyOutCards(bool disableSpawn = true)
	{
		if (disableSpawn)
		{
			SpawnEnabled = false;
		}

		var gameSize = CameraUtils.GetGameSize();
		Vector2 screenCenter = gameSize / 2f;
		// The targets lie at twice the larger screen side along each card's direction from the
		// center, measured from the screen origin.
		float distance = Mathf.Max(gameSize.x, gameSize.y) * 2f;

		foreach (var card in currentCards)
		{
			Vector2 resultPosition = (card.ScreenPosition - screenCenter).normalized;
			card.FlyOut(resultPosition * distance);
		}
	}

	private void SpawnCard()
	{
		var card = Instantiate(cardPrefab, transform);
		card.transform.localScale = Vector3.one;

		int spriteIndex = GenerateRandomSpriteIndex();
		var sprite = sprites[spriteIndex];

		var gameSize = CameraUtils.GetGameSize();
		Vector2 screenCenter = gameSize / 2f;
		int randomAngle = UnityEngine.Random.Range(0, 360);
		float startScreenSize = Mathf.Max(gameSize.x, gameSize.y);
		// The start point lies at a distance equal to the larger screen side from the center; on a
		// 1920x1080 screen, for example, that is 1920 units out, which is off screen.
		Vector3 rotVector = Quaternion.AngleAxis(randomAngle, new Vector3(0, 0, 1)) * new Vector3(startScreenSize, 0, 0);

		Vector2 startPosition = screenCenter + new Vector2(rotVector.x, rotVector.y);
		// The end point is kept between 20% and 80% of each screen dimension.
		Vector2 endPosition = new Vector2(UnityEngine.Random.Range(gameSize.x*0.2f, gameSize.x*0.8f),
			UnityEngine.Random.Range(gameSize.y*0.2f, gameSize.y*0.8f));

		if (isFirstCard)
		{
			isFirstCard = false;
			endPosition = screenCenter;
		}

		var flyCard = card.GetComponent<LoaderCard>();
		flyCard.FlyIn(spriteIndex, sprite, startPosition, endPosition);
		flyCard.OnHide += OnCardHidden;

		flyCard.OnInteractionStarted += OnInteractionStarted;

		currentCards.Add(flyCard);
		usedSpriteIndices.Add(spriteIndex);
	}

	private void OnInteractionStarted()
	{
		timeSinceLastInteraction = 0;
	}

	private int GenerateRandomSpriteIndex()
	{
		// Makes up to sprites.Length random picks looking for an index not held by a live card,
		// then falls back to any index, so duplicates can occur.
		for (int i = 0; i < sprites.Length; i++)
		{
			int val = UnityEngine.Random.Range(0, sprites.Length);
			if (!usedSpriteIndices.Contains(val))
			{
				return val;
			}
		}

		return UnityEngine.Random.Range(0, sprites.Length);
	}

	private void OnCardHidden(LoaderCard card)
	{
		currentCards.Remove(card);
		usedSpriteIndices.Remove(card.SpriteIndex);
		card.OnHide -= OnCardHidden;
		card.OnInteractionStarted -= OnInteractionStarted;
		Destroy(card.gameObject);
	}

	private void FixedUpdate()
	{
		// Idle time accumulates only while exactly maxCards cards are alive; any other count
		// resets it.
		if (currentCards.Count == maxCards)
		{
			timeSinceLastInteraction += Time.fixedDeltaTime;

			if (timeSinceLastInteraction > cardFlyOutTimeout)
			{
				timeSinceLastInteraction = 0;
				// Passing false leaves spawning enabled, so new cards arrive after the old ones
				// fly off and are removed.
				FlyOutCards(false);
			}
		}
		else
		{
			timeSinceLastInteraction = 0;
		}
	}


}
