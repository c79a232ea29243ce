/*
 * Shows one randomly chosen hint string in the Text component each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using ValroNex;

public class ProgressBarHint : MonoBehaviour
{

	[SerializeField]
	private string[] hintText;


	void OnEnable()
	{
		int randomHintIndex = UnityEngine.Random.Range(0, hintText.Length);

		// The integer Range excludes its upper bound, so this branch runs only when hintText is
		// empty.
		if (randomHintIndex >= hintText.Length)
		{
			GetComponent<Text>().text = string.Empty;
		}
		else
		{
			GetComponent<Text>().text = hintText[randomHintIndex];
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
