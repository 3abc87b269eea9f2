/*
 * Computes premium time left from the first current subscription's expire time and the
 * server-adjusted clock. It returns zero with no subscriptions and a negative value once the
 * subscription has expired.
 */
using System;
using Common;
using GameClient;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Models
{
	public sealed class PremiumPanelModel
	{
		public TimeSpan GetPremiumTimeLeft()
		{
			CurrentSubscriptionStatus[] currentCurrentSubscriptions = LobbyNet.instance.Users.currentSubscriptionStatus.data;
			if (currentCurrentSubscriptions.Length == 0)
			{
				return TimeSpan.Zero;
			}
			return currentCurrentSubscriptions[0].expireTime.Subtract(DateTime.Now.Subtract(MainMenuModel.ClientServerTimeDiff));
		}
	}
}
