/*
 * Contract for the helper animal on the board: positioning and visibility, booster actions such as
 * shovelling, swapping chips, digging and dropping a color bomb, spawning and dropping a passive
 * booster, step effects, and indexed interactions.
 */
using UnityEngine;
using ValroNex.Match3.Social;

namespace ValroNex.Match3.Animal.Little
{
	public interface LittleAnimal
	{
		void SetPosition(Vector3 position);
		
		void Show();
		void Hide();
		
		void Shovel(bool isRight);
		/// <summary>
		/// stay defaults to true, so callers that omit it get the staying form of the attachment.
		/// </summary>
		void Attach(GameObject objectToAttach, bool stay = true);
		void SwapChips(bool isRight);
		void Dig();

		void DropColorBomb(bool isRight);

		void SpawnPassiveBooster(Vector3 position, float time);
		void DropPassiveBooster();

		void AttachStepFX(GameObject fx);

		GameObject GameObject { get; }

		GameObject RootObject { get; }

		void Interaction(int index);
	}
}
