/*
 * A reward UI item set up from untyped data, applied at a position, shown, hidden and destroyed.
 */
using UnityEngine;

namespace ValroNex.Rewards.UI
{
	public interface RewardItem
	{
		void Initialize(object data);		
		void Apply(Vector3 position);
		void Show();
		void Hide();
		void Destroy();
	}
}
