/*
 * Gives the player's currencies, level, experience, upgrade points, rating and league. Each getter
 * returns the value captured by RefreshUserInfo when it is nonzero, and otherwise reads LobbyNet's
 * current profile live.
 */
using GameClient.Network;

namespace GameClient
{
	namespace UI.MainMenu.Models
	{
		public class UserInfoModel
		{
			int hardCurrency = 0;
			int softCurrency = 0;
			int userLevel = 0;
			int experience = 0;
			int upgradePoints = 0;
			int rating = 0;
			ulong league = 0;

			public int HardCurrency
			{
				get
				{
					// Zero also means "not captured": a captured hard currency of 0 falls through
					// to the live profile value.
					if (hardCurrency != 0)
					{
						return hardCurrency;
					}
					return LobbyNet.instance.CurrentProfile.HardCurrency;
				}
			}

			public int SoftCurrency
			{
				get
				{
					if (softCurrency != 0)
					{
						return softCurrency;
					}
					return LobbyNet.instance.CurrentProfile.SoftCurrency;
				}
			}

			public int UserLevel
			{
				get
				{
					if (userLevel != 0)
					{
						return userLevel;
					}
					return LobbyNet.instance.CurrentProfile.Level;
				}
			}

			public int Experience
			{
				get
				{
					if (experience != 0)
					{
						return experience;
					}
					return LobbyNet.instance.CurrentProfile.Experience;
				}
			}

			public int Rating
			{
				get
				{
					if (rating != 0)
					{
						return rating;
					}
					return LobbyNet.instance.CurrentProfile.Rating.score;
				}
			}

			public ulong League
			{
				get
				{
					if (league != 0)
					{
						return league;
					}
					// RefreshUserInfo never captures league, so this always reads the profile.
					return LobbyNet.instance.CurrentProfile.Rating.league;
				}
			}

			public int UpgradePoints
			{
				get
				{
					if (upgradePoints != 0)
					{
						return upgradePoints;
					}
					return LobbyNet.instance.CurrentProfile.UpgradePoints;
				}
			}

			public void RefreshUserInfo()
			{
				// Takes a snapshot of the current profile. Later profile changes stay hidden
				// behind these values until the next refresh, except where a captured value is
				// zero.
				hardCurrency = LobbyNet.instance.CurrentProfile.HardCurrency;
				softCurrency = LobbyNet.instance.CurrentProfile.SoftCurrency;
				experience = LobbyNet.instance.CurrentProfile.Experience;
				userLevel = LobbyNet.instance.CurrentProfile.Level;
				upgradePoints = LobbyNet.instance.CurrentProfile.UpgradePoints;
				rating = LobbyNet.instance.CurrentProfile.Rating.score;
			}
		}
	}
}
