using System;
using System.Collections.Generic;
using FullSerializer;
using ValroNex.Common;

namespace ValroNex.Common
{
	public class KALocationInfo
	{

		/// <summary>
		/// Current world
		/// </summary>
		public int world;

		public int level;
		public string level_version;
		public int level_snowadventure;

		/// <summary>
		/// Type of the current level
		/// </summary>
		public string type;

		/// <summary>
		/// Animal collected if applicable to current level
		/// </summary>
		[fsOptional]
		public string animal;

		/// <summary>
		/// Level Design if applicable to current level
		/// </summary>
		[fsOptional]
		public int? design;

		/// <summary>
		/// Level design used when booster used
		/// </summary>
		[fsOptional]
		public int? designWithBoosters;

		/// <summary>
		/// Number of level attempts. If user is playing the same level twice.
		/// </summary>
		[fsOptional]
		public int? attempts;
	}

	public class KAEventInfo
	{
		public string start;
		public string end;
	}

	public class KAUserStatsInfo
	{
		/// <summary>
		/// How far the player has reached in the game
		/// </summary>
		public int max_game_level;

		/// <summary>
		/// How far the player has played in Snow adventure
		/// </summary>
		public int max_snowadventure_level;

		public int total_world;
	}

	public class KAFTUEInfo
	{
		/// <summary>
		/// How long it took to complete this part of the first game play
		/// </summary>
		public int seconds;

		/// <summary>
		/// Unique id of the block in order of completion
		/// </summary>
		public int order;

		/// <summary>
		/// Block unique ID
		/// </summary>
		public int block_order;
	}

	public class KAFlagsInfo
	{
		/// <summary>
		/// DA - Is player enabled unlimited plays power up
		/// </summary>
		public bool unlimitedlives;

		/// <summary>
		/// DA - Is player enablaed extra plays pop up
		/// </summary>
		public bool extralives;
	}

	public class KADownloadInfo
	{
		public string name;

		[fsOptional]
		public int? seconds; // How long it took to download the image or farm resources.
	}

	public class KAFarmInfo
	{
		public string type;
		public string name;
		public int level;
	}

	public class KATransactionInfo
	{
		public string bundle;
		public bool is_iap;
	}

	public class KAItem
	{
		public KAItem(ItemInfo item)
		{
			this.name = item.name;
			this.count = item.count;
		}
		public string name;
		public int count;
	}

	public class KAEconomy
	{
		[fsOptional]
		public KAPremium premium;

		[fsOptional]
		public Dictionary<string, int> soft;

		[fsOptional]
		public Dictionary<string, int> powerup;

		[fsOptional]
		public KAItem collect_after_iap;

		[fsOptional]
		public int? lives;
	}

	public class KAABTestInfo
	{
		[fsOptional]
		public string ftue_optimization;
	}

	public class KAMatch3ProgressInfo
	{
		public int? shuffle_counter;
	}

	public class KAInfo
	{
		[fsOptional]
		public KALocationInfo location;

		[fsOptional]
		public KAUserStatsInfo userstats;

		[fsOptional]
		public KAFTUEInfo ftue;

		[fsOptional]
		public KAFlagsInfo flags;

		[fsOptional]
		public KADownloadInfo download;

		[fsOptional]
		public KAFarmInfo farm;

		[fsOptional]
		public KATransactionInfo transaction;

		/// <summary>
		/// Contains the network reachability
		/// </summary>
		[fsOptional]
		public string network_reachability;

		/// <summary>
		/// This will contain the SystemInfo.deviceModel property value
		/// https://docs.unity3d.com/ScriptReference/SystemInfo-deviceModel.html
		/// </summary>
		[fsOptional]
		public string device_generation;

		/// <summary>
		/// This will be from SystemInfo.operatingSystem
		/// https://docs.unity3d.com/ScriptReference/SystemInfo-operatingSystem.html
		/// </summary>
		[fsOptional]
		public string system_version;


		/// <summary>
		/// List of balances for rewards/payments. Example: (balances, premium) means ammount of premium on level start. Not hard balances since won't be visible to AI, on button enter like how much gold you have.
		/// </summary>
		[fsOptional]
		public KAEconomy balances;

		/// <summary>
		/// What was spent on this event
		/// </summary>
		[fsOptional]
		public KAEconomy spend;

		/// <summary>
		/// What was collected ( Rewards )
		/// </summary>
		[fsOptional]
		public KAEconomy collect;

		/// <summary>
		/// What reward was collected (event)
		/// </summary>
		[fsOptional]
		public KAEconomy reward;

		[fsOptional]
		public KAABTestInfo abtest;

		[fsOptional]
		public Dictionary<string, float> closeness;

		[fsOptional]
		public Dictionary<string, int> usedBoosters;

		[fsOptional]
		public KAMatch3ProgressInfo match3;

		/// <summary>
		/// The events in the game like flow start and end times and info
		/// </summary>
		[fsOptional]
		public Dictionary<string, KAEventInfo> events;

		/// <summary>
		/// This is the server version, provided by the game specific analytics info class
		/// </summary>
		public string server_version;

		/// <summary>
		/// This version is for indirect games content updates. 
		/// This should be gained from the locally saved persistent data on the client.
		/// </summary>
		public string content_version;

		public KAInfo()
		{

		}
	}

	/// <summary>
	/// Level end information that contains usefull info for segmenting various stages of level analytics
	/// </summary>
	public class LevelEndInfo
	{
		/// <summary>
		/// Rewards that the player received
		/// </summary>
		public Dictionary<string, int> rewards;

		public Dictionary<string, float> closeness;
		public Dictionary<string, int> usedBoosters;

		public KAMatch3ProgressInfo progressInfo;
	}
}
