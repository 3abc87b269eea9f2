/*
 * Equality checks for each achievement component type, each taking both values by ref. Only
 * AwardedClient and Kill read fields: client, and index with victimPrimaryWeapon. These are the
 * same fields whose columns get diff and apply helpers. Every other overload returns true, so any
 * two values of those types count as equal.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Returns true without reading a or b. Every overload below does the same except AwardedClient
	/// and Kill.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.AssistKill a,
		ref Common.Game.AssistKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.AwardedClient a,
		ref Common.Game.AwardedClient b
	) {
		// Only client decides equality here, the same single column that the AwardedClient column
		// helpers pack.
		return a.client == b.client;
	}

	public static bool DoCompare(
		ref Common.Game.BackStab a,
		ref Common.Game.BackStab b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.ComeBack a,
		ref Common.Game.ComeBack b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.DoubleHeadShot a,
		ref Common.Game.DoubleHeadShot b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.DoubleKill a,
		ref Common.Game.DoubleKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.FarKill a,
		ref Common.Game.FarKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.FirstKill a,
		ref Common.Game.FirstKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.HeadShot a,
		ref Common.Game.HeadShot b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.JumpKill a,
		ref Common.Game.JumpKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.Kill a,
		ref Common.Game.Kill b
	) {
		// Both fields must match, so a change in either one makes two Kill rows unequal. These are
		// the two columns that the kill table's per-column passes patch.
		return a.index == b.index
			&& a.victimPrimaryWeapon == b.victimPrimaryWeapon;
	}

	public static bool DoCompare(
		ref Common.Game.KingSlayer a,
		ref Common.Game.KingSlayer b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.MultiKill a,
		ref Common.Game.MultiKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.QuadrupleKill a,
		ref Common.Game.QuadrupleKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.RescueKill a,
		ref Common.Game.RescueKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.Rescuer a,
		ref Common.Game.Rescuer b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.Revenge a,
		ref Common.Game.Revenge b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.SelfKill a,
		ref Common.Game.SelfKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.TeamKill a,
		ref Common.Game.TeamKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.TripleKill a,
		ref Common.Game.TripleKill b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.ZombieKill a,
		ref Common.Game.ZombieKill b
	) {
		return true;
	}
}
