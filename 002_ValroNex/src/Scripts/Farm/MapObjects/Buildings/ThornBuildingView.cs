/*
 * Drives the thorn animation as the dog's paws are freed. FirstClick and SecondClick each fire an
 * animator trigger, spawn a chips effect at a tutorial marker and hide one thorn object.
 * AfterFirstClick sets the intermediate integer, and SecondClick clears it before its trigger.
 */
using ValroNex.Tutorial;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class ThornBuildingView : BaseMonoBehaviour
	{
		[GetComponentInChildren]
		private Animator animator;

		[SerializeField]
		private GameObject thorn_1;

		[SerializeField]
		private GameObject thorn_2;

		[SerializeField]
		private GameObject thornChipsAnim;

		private TutorialObjectContainer tutorialContainer;

		private void Awake()
		{
			// The search starts at the parent and goes upward, so this object needs a parent.
			tutorialContainer = base.transform.parent.GetComponentInParent<TutorialObjectContainer>();
			BuildUp();
		}

		public void FirstClick()
		{
			animator.SetTrigger("FirstClick");
			ChipsAnimPlay(tutorialContainer.GetObject<Transform>("first_paw_field").position);
			thorn_1.SetActive(value: false);
		}

		public void AfterFirstClick(int value)
		{
			animator.SetInteger("AfterFirstClick", value);
		}

		public void SecondClick()
		{
			animator.SetInteger("AfterFirstClick", 0);
			animator.SetTrigger("SecondClick");
			ChipsAnimPlay(tutorialContainer.GetObject<Transform>("second_paw_field").position);
			thorn_2.SetActive(value: false);
		}

		private void ChipsAnimPlay(Vector3 position)
		{
			// Spawned unparented, at the given position, using the prefab's own rotation.
			GameObject gameObject = Object.Instantiate(thornChipsAnim, position, thornChipsAnim.transform.rotation);
		}
	}
}
