/*
 * Displays one farm entry in a scrolling list. Init sets the localized name and icon, and when
 * given a farm number it switches the entry to an animal-icon view. UpdateData then chooses
 * between the animal and star views and applies the locked or unlocked visuals. A tap on an
 * inactive entry plays its tap animation once, until ClickInactiveEnd clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using ValroNex;

public class FarmUpdateScrollElement : BaseMonoBehaviour
{
	[SerializeField] private GameObject objLockPanel = null;
	[SerializeField] private Text txtFarmName = null;
	[SerializeField] private Image imgIconFarm = null;
	[SerializeField] private Image imgBackName = null;
	[SerializeField] private Sprite sprUnlockFarm = null;
	[SerializeField] private Sprite sprLockFarm = null;
	[SerializeField] private Text txtGoalStars = null;
	[SerializeField] private ValroNex.UI.StarsSubPanel starsPanel = null;
	[SerializeField] private ValroNex.UI.FarmUpdateAnimals animalsView = null;
	[SerializeField] private Animator ownAnimator = null;
	[SerializeField] private RectTransformCameraCull culler;

	bool isClicked;
	public RectTransformCameraCull Culler => culler;
	private bool whithAnimals = false;

	public void Init(string farmNameId, Sprite icon, int number_farm = -1)
	{
		txtFarmName.text = Strings.Get(farmNameId);
		imgIconFarm.sprite = icon;
		// -1 means no farm number; once set, whithAnimals is never reset to false by this class.
		if (number_farm != -1)
		{
			whithAnimals = true;
			animalsView.SetIconAnimals(number_farm);
		}
	}

	public void UpdateData(bool is_unlocked, int starsCount, int notEnoughStars = 0)
	{
		if (whithAnimals)
		{
			starsPanel.gameObject.SetActive(false);
			animalsView.gameObject.SetActive(true);
		}
		else
		{
			starsPanel.gameObject.SetActive(true);
			animalsView.gameObject.SetActive(false);
			starsPanel.SetCount(starsCount);
		}
		if (is_unlocked)
		{
			imgBackName.sprite = sprUnlockFarm;
			objLockPanel.SetActive(false);
		}
		else
		{
			imgBackName.sprite = sprLockFarm;
			objLockPanel.SetActive(true);
			// The goal text is the localized "farm_update_earn" string, a space and the shortfall,
			// so notEnoughStars 5 appends " 5".
			txtGoalStars.text = Strings.Get("farm_update_earn") + " " + notEnoughStars;
		}
	}

	public void PlayShowActive()
	{
		ownAnimator.Play("ActiveShow");
	}

	public void PlayShowInactive()
	{
		ownAnimator.Play("InactiveShow");
	}

	public void ClickInactive()
	{
		if (!isClicked)
		{
			// Rebind resets the animator so the tap clip starts from its first frame.
			ownAnimator.Rebind();
			ownAnimator.Play("InactiveTap");
			isClicked = true;
		}
	}

	public void ClickInactiveEnd()
	{
		isClicked = false;
	}
}
