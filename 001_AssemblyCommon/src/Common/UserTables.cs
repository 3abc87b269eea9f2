/*
 * Collects the per-user tables, such as account, possessions and their upgrades, loadouts,
 * equipment, ratings, achievements and subscription status, as Table fields of a TableSet typed
 * over this class.
 */
using ES;

namespace Common
{
	public class UserTables : TableSet<UserTables>
	{
		public Table<Account> account;
		public Table<Possession> possession;
		public Table<PossessionUpgrade> possessionUpgrade;
		public Table<Loadout> loadout;
		public Table<Equipped> equipped;
		public Table<FittedWeaponModifier> fittedWeaponModifier;
		public Table<ActiveExtractor> activeExtractor;
		public Table<Rating> rating;
		public Table<GrantedAchievement> grantedAchievement;
		public Table<PossessionHealth> possessionHealth;
		public Table<CurrentSubscriptionStatus> currentSubscriptionStatus;
	}
}
