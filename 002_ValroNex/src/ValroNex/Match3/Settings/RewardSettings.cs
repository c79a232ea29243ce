/*
 * Serializable level rewards: a coin amount, bonus coins per move, and a reward box given by a
 * string name with a count. Clone copies these four values into a new instance.
 */
namespace ValroNex.Match3.Settings
{
	using UnityEngine;

	[System.Serializable]
	public class RewardSettings : Rewards, System.ICloneable
	{
		[SerializeField]
		public int coins;

		[SerializeField]
		public int bonusCoinsPerMove;

		[SerializeField]
		public string rewardBox;

		[SerializeField]
		public int rewardBoxCount;

		public int Coins
		{
			get { return this.coins; }
		}
		
		public int BonusCoinsPerMove
		{
			get { return this.bonusCoinsPerMove; }
		}
		
		/// <summary>
		/// Creates a new factory on every read and passes it the stored name and count.
		/// </summary>
		public RewardBox Box
		{
			get 
			{ 
				var rewardBoxFactory = new RewardBoxFactory();
				return rewardBoxFactory.GetRewardBox(rewardBox, rewardBoxCount); 
			}
		}

		internal RewardSettings clone => this.Clone() as RewardSettings;

		public object Clone()
		{
			var instance = new RewardSettings();
			instance.coins = this.coins;
			instance.bonusCoinsPerMove = this.bonusCoinsPerMove;
			instance.rewardBox = this.rewardBox;
			instance.rewardBoxCount = this.rewardBoxCount;
			return instance;
		}
	}
}
