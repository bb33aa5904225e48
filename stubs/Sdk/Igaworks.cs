// Stand-in for the IGAWorks AdPopcorn offerwall plugin for Android (IgaworksUnityAOS): the offerwall opens and closes at once, and the player's points come back as pending client rewards.
using System.Collections.Generic;
using UnityEngine;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		/// <summary>Stand-in switch for tests: points the player earned on the offerwall and not yet taken (default 0); a given reward reduces it.</summary>
		public static int StandInPoints = 0;

		public delegate void voidCallback();
		public delegate void rewardInfoCallback(string campaignkey, string campaignname, string quantity, string cv, string rewardkey);
		public delegate void didGiveRewardCallback(bool isSuccess, string rewardkey);

		public static voidCallback OnClosedOfferwallPage;
		public static rewardInfoCallback OnGetRewardInfo;
		public static didGiveRewardCallback OnDidGiveRewardItemRequestResult;

		static IgaworksUnityPluginAOS() { StandIn.Resetting += () => { StandInPoints = 0; OnClosedOfferwallPage = null; OnGetRewardInfo = null; OnDidGiveRewardItemRequestResult = null; }; }

		public static void InitPlugin()
		{
		}

		public class Common
		{
			public static void startSession()
			{
			}

			public static void endSession()
			{
			}

			public static void setUserId(string userId)
			{
			}
		}

		public class Adpopcorn
		{
			sealed class PendingReward
			{
				public string m_Cv;
				public string m_RewardKey;
				public int m_Quantity;
			}

			static readonly List<PendingReward> s_ListOfPending = new List<PendingReward>();
			static int s_RewardCount = 0;

			public static void setAdpopcornOfferwallEventListener()
			{
			}

			public static void setClientRewardEventListener()
			{
			}

			/// <summary>Opens the offerwall, which the player closes at once.</summary>
			public static void openOfferwall()
			{
				StandIn.Post(() => OnClosedOfferwallPage?.Invoke());
			}

			/// <summary>Reports each reward not yet given, one per call of OnGetRewardInfo; the points earned so far become one such reward.</summary>
			public static void getClientPendingRewardItems()
			{
				StandIn.Post(() =>
				{
					int reported = 0;
					foreach (PendingReward reward in s_ListOfPending)
						reported += reward.m_Quantity;

					if (StandInPoints > reported)
					{
						s_RewardCount++;
						s_ListOfPending.Add(new PendingReward
						{
							m_Cv = "cv" + s_RewardCount,
							m_RewardKey = "reward" + s_RewardCount,
							m_Quantity = StandInPoints - reported,
						});
					}

					foreach (PendingReward reward in s_ListOfPending.ToArray())
						OnGetRewardInfo?.Invoke("campaign1", "Stand-in campaign", reward.m_Quantity.ToString(), reward.m_Cv, reward.m_RewardKey);
				});
			}

			/// <summary>Marks a reported reward as given; its points leave the balance.</summary>
			public static void didGiveRewardItem(string cv, string rewardkey)
			{
				StandIn.Post(() =>
				{
					PendingReward reward = s_ListOfPending.Find(r => r.m_RewardKey == rewardkey && r.m_Cv == cv);
					if (reward != null)
					{
						s_ListOfPending.Remove(reward);
						StandInPoints = System.Math.Max(0, StandInPoints - reward.m_Quantity);
					}
					OnDidGiveRewardItemRequestResult?.Invoke(reward != null, rewardkey);
				});
			}
		}
	}
}
