/*
 * Pack, unpack and equality helpers for card and character-sheet components. Name components are
 * strings packed with a 256 argument. CharacterSheetParams is a long run of floats, each packed
 * with the arguments 1, 8, 23, and the operator enum travels as a uint. Each DoCPack writes fields
 * into the BitPacker in a fixed order, and its DoCUnpack reads them back in that order with the
 * same arguments, so the two must change together. The DoCompare overloads test fields with ==
 * joined by &&.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Packs only the name field. The 256 passed here must equal the one in the matching DoCUnpack.
	/// </summary>
	public static void DoCPack(
		ref Common.BaseCharacterSheetName a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.BaseCharacterSheetName a,
		BitPacker p
	) {
		// Overwrites name in place with the unpacked string, using the same 256 argument as
		// PackString above.
		a.name = p.UnpackString(256);
	}

	/// <summary>
	/// Uses C# string ==, which compares content ordinally, so letter case matters and two null
	/// names count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.BaseCharacterSheetName a,
		ref Common.BaseCharacterSheetName b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// Writes every float field in case-insensitive alphabetical order of field name, for example
	/// aimingSpeed before aimWorldCameraFov. This is not the order DoCompare uses. DoCUnpack must
	/// read them in exactly this order.
	/// </summary>
	public static void DoCPack(
		ref Common.CharacterSheetParams a,
		BitPacker p
	) {
		// Every field uses the same three arguments, 1, 8 and 23, and DoCUnpack passes the same
		// three for every read. A field packed with other arguments would need the same change in
		// its unpack line.
		p.PackSingle(a.aimingSpeed, 1, 8, 23);
		p.PackSingle(a.aimWorldCameraFov, 1, 8, 23);
		p.PackSingle(a.armour, 1, 8, 23);
		p.PackSingle(a.avatarHeight, 1, 8, 23);
		p.PackSingle(a.avatarHeightChangeSpeed, 1, 8, 23);
		p.PackSingle(a.beaconCount, 1, 8, 23);
		p.PackSingle(a.beaconDetectionRange, 1, 8, 23);
		p.PackSingle(a.bulletsPerShot, 1, 8, 23);
		p.PackSingle(a.defaultWorldCameraFov, 1, 8, 23);
		p.PackSingle(a.enableToShootChangeSpeed, 1, 8, 23);
		p.PackSingle(a.endurance, 1, 8, 23);
		p.PackSingle(a.enduranceDepletionHoldBreath, 1, 8, 23);
		p.PackSingle(a.enduranceDepletionRun, 1, 8, 23);
		p.PackSingle(a.enduranceRegen, 1, 8, 23);
		p.PackSingle(a.enduranceRequiredToHoldBreath, 1, 8, 23);
		p.PackSingle(a.enduranceRequiredToRun, 1, 8, 23);
		p.PackSingle(a.fallDamageMaximum, 1, 8, 23);
		p.PackSingle(a.fallDamageMedium, 1, 8, 23);
		p.PackSingle(a.fallDamageMinimum, 1, 8, 23);
		p.PackSingle(a.fallDamageSpeedMaximum, 1, 8, 23);
		p.PackSingle(a.fallDamageSpeedMedium, 1, 8, 23);
		p.PackSingle(a.fallDamageSpeedMinimum, 1, 8, 23);
		p.PackSingle(a.flinchAmountPerDamageUnit, 1, 8, 23);
		p.PackSingle(a.flinchLimit, 1, 8, 23);
		p.PackSingle(a.flinchSpeed, 1, 8, 23);
		p.PackSingle(a.grenadeCount, 1, 8, 23);
		p.PackSingle(a.grenadeMaxDamage, 1, 8, 23);
		p.PackSingle(a.grenadeMaxDamageDistance, 1, 8, 23);
		p.PackSingle(a.grenadeMinDamage, 1, 8, 23);
		p.PackSingle(a.grenadeMinDamageDistance, 1, 8, 23);
		p.PackSingle(a.gunKickCenterAccMagnitude, 1, 8, 23);
		p.PackSingle(a.gunKickDeadZone, 1, 8, 23);
		p.PackSingle(a.gunKickLimitX, 1, 8, 23);
		p.PackSingle(a.gunKickLimitY, 1, 8, 23);
		p.PackSingle(a.gunKickReducedKickBullets, 1, 8, 23);
		p.PackSingle(a.gunKickReducedKickPercent, 1, 8, 23);
		p.PackSingle(a.gunKickSpeedDecay, 1, 8, 23);
		p.PackSingle(a.gunKickSpeedMax, 1, 8, 23);
		p.PackSingle(a.gunKickStaticDecay, 1, 8, 23);
		p.PackSingle(a.gunKickVelocityDeadZone, 1, 8, 23);
		p.PackSingle(a.gunKickVMaxX, 1, 8, 23);
		p.PackSingle(a.gunKickVMaxY, 1, 8, 23);
		p.PackSingle(a.gunKickVMinX, 1, 8, 23);
		p.PackSingle(a.gunKickVMinY, 1, 8, 23);
		// health is written at its alphabetical position here, even though DoCompare tests it
		// first, because only pack and unpack share an order.
		p.PackSingle(a.health, 1, 8, 23);
		p.PackSingle(a.jumpCDMinToJump, 1, 8, 23);
		p.PackSingle(a.jumpCDRegainSpeed, 1, 8, 23);
		p.PackSingle(a.knifeDamageMin, 1, 8, 23);
		p.PackSingle(a.knifeDamagePercent, 1, 8, 23);
		p.PackSingle(a.knifeDuration, 1, 8, 23);
		p.PackSingle(a.knifeRadius, 1, 8, 23);
		p.PackSingle(a.knifeRange, 1, 8, 23);
		p.PackSingle(a.landingFrictionMultiplier, 1, 8, 23);
		p.PackSingle(a.markEnemyTime, 1, 8, 23);
		p.PackSingle(a.maxAirSpeed, 1, 8, 23);
		p.PackSingle(a.mineCount, 1, 8, 23);
		p.PackSingle(a.mineExplosionDelay, 1, 8, 23);
		p.PackSingle(a.mineMaxDamage, 1, 8, 23);
		p.PackSingle(a.mineMaxDamageDistance, 1, 8, 23);
		p.PackSingle(a.mineMinDamage, 1, 8, 23);
		p.PackSingle(a.mineMinDamageDistance, 1, 8, 23);
		p.PackSingle(a.pickupAmmo, 1, 8, 23);
		p.PackSingle(a.pickupHealth, 1, 8, 23);
		p.PackSingle(a.regenerationAmount, 1, 8, 23);
		p.PackSingle(a.regenerationCooldown, 1, 8, 23);
		p.PackSingle(a.regenerationThreshold, 1, 8, 23);
		p.PackSingle(a.regenerationTickTime, 1, 8, 23);
		p.PackSingle(a.reloadOneByOne, 1, 8, 23);
		p.PackSingle(a.seeAllyTraps, 1, 8, 23);
		p.PackSingle(a.seeEnemyTraps, 1, 8, 23);
		p.PackSingle(a.seeMarkedEnemyThroughTheWalls, 1, 8, 23);
		p.PackSingle(a.shockDecayTime, 1, 8, 23);
		p.PackSingle(a.shockFrictionMultiplier, 1, 8, 23);
		p.PackSingle(a.sniper, 1, 8, 23);
		p.PackSingle(a.sniperSwayAmplitude, 1, 8, 23);
		p.PackSingle(a.sniperSwayAmplitudeMultiplier, 1, 8, 23);
		p.PackSingle(a.sniperSwayIncreaseSpeed, 1, 8, 23);
		p.PackSingle(a.sniperSwaySpeedPitch, 1, 8, 23);
		p.PackSingle(a.sniperSwaySpeedYaw, 1, 8, 23);
		p.PackSingle(a.sniperSwayStabilizationSpeed, 1, 8, 23);
		p.PackSingle(a.speedLimitBackward, 1, 8, 23);
		p.PackSingle(a.speedLimitBackwardAim, 1, 8, 23);
		p.PackSingle(a.speedLimitForward, 1, 8, 23);
		p.PackSingle(a.speedLimitForwardAim, 1, 8, 23);
		p.PackSingle(a.speedLimitSide, 1, 8, 23);
		p.PackSingle(a.speedLimitSideAim, 1, 8, 23);
		p.PackSingle(a.spreadADS, 1, 8, 23);
		p.PackSingle(a.spreadDecayRate, 1, 8, 23);
		p.PackSingle(a.spreadFireAdd, 1, 8, 23);
		p.PackSingle(a.spreadMax, 1, 8, 23);
		p.PackSingle(a.spreadMin, 1, 8, 23);
		p.PackSingle(a.spreadMoveAddRate, 1, 8, 23);
		p.PackSingle(a.viewKickCenterAccMagnitude, 1, 8, 23);
		p.PackSingle(a.viewKickPitchLimit, 1, 8, 23);
		p.PackSingle(a.viewKickReducedKickBullets, 1, 8, 23);
		p.PackSingle(a.viewKickReducedKickPercent, 1, 8, 23);
		p.PackSingle(a.viewKickVMaxX, 1, 8, 23);
		p.PackSingle(a.viewKickVMaxY, 1, 8, 23);
		p.PackSingle(a.viewKickVMinX, 1, 8, 23);
		p.PackSingle(a.viewKickVMinY, 1, 8, 23);
		p.PackSingle(a.viewKickYawLimit, 1, 8, 23);
		p.PackSingle(a.weaponAmmoInClip, 1, 8, 23);
		p.PackSingle(a.weaponAmmoInInventory, 1, 8, 23);
		p.PackSingle(a.weaponArmourPenetration, 1, 8, 23);
		p.PackSingle(a.weaponDamageArm, 1, 8, 23);
		p.PackSingle(a.weaponDamageBody, 1, 8, 23);
		p.PackSingle(a.weaponDamageHead, 1, 8, 23);
		p.PackSingle(a.weaponDamageLeg, 1, 8, 23);
		p.PackSingle(a.weaponDamageOnMaxDistance, 1, 8, 23);
		p.PackSingle(a.weaponDamageOnMinDistance, 1, 8, 23);
		p.PackSingle(a.weaponFireBurstInterval, 1, 8, 23);
		p.PackSingle(a.weaponFireBurstLength, 1, 8, 23);
		p.PackSingle(a.weaponFireRate, 1, 8, 23);
		p.PackSingle(a.weaponHideDuration, 1, 8, 23);
		p.PackSingle(a.weaponMaxDistance, 1, 8, 23);
		p.PackSingle(a.weaponMinDistance, 1, 8, 23);
		p.PackSingle(a.weaponReloadActualPercent, 1, 8, 23);
		p.PackSingle(a.weaponReloadBeginDuration, 1, 8, 23);
		p.PackSingle(a.weaponReloadCancelDuration, 1, 8, 23);
		p.PackSingle(a.weaponReloadDuration, 1, 8, 23);
		p.PackSingle(a.weaponReloadEndDuration, 1, 8, 23);
		p.PackSingle(a.weaponReloadFullDuration, 1, 8, 23);
		// weaponShowDuration is the last value written. A field added to the struct has to go at
		// the same position in both this list and DoCUnpack, or every later value is read into the
		// wrong field.
		p.PackSingle(a.weaponShowDuration, 1, 8, 23);
	}

	/// <summary>
	/// Writes into a by ref, overwriting each field in place, in the order DoCPack packed them.
	/// </summary>
	public static void DoCUnpack(
		ref Common.CharacterSheetParams a,
		BitPacker p
	) {
		// Each line pairs with the line at the same position in DoCPack. For example, the fifth
		// value read goes into avatarHeightChangeSpeed because the fifth one written was
		// avatarHeightChangeSpeed (after aimingSpeed, aimWorldCameraFov, armour and avatarHeight).
		a.aimingSpeed = p.UnpackSingle(1, 8, 23);
		a.aimWorldCameraFov = p.UnpackSingle(1, 8, 23);
		a.armour = p.UnpackSingle(1, 8, 23);
		a.avatarHeight = p.UnpackSingle(1, 8, 23);
		a.avatarHeightChangeSpeed = p.UnpackSingle(1, 8, 23);
		a.beaconCount = p.UnpackSingle(1, 8, 23);
		a.beaconDetectionRange = p.UnpackSingle(1, 8, 23);
		a.bulletsPerShot = p.UnpackSingle(1, 8, 23);
		a.defaultWorldCameraFov = p.UnpackSingle(1, 8, 23);
		a.enableToShootChangeSpeed = p.UnpackSingle(1, 8, 23);
		a.endurance = p.UnpackSingle(1, 8, 23);
		a.enduranceDepletionHoldBreath = p.UnpackSingle(1, 8, 23);
		a.enduranceDepletionRun = p.UnpackSingle(1, 8, 23);
		a.enduranceRegen = p.UnpackSingle(1, 8, 23);
		a.enduranceRequiredToHoldBreath = p.UnpackSingle(1, 8, 23);
		a.enduranceRequiredToRun = p.UnpackSingle(1, 8, 23);
		a.fallDamageMaximum = p.UnpackSingle(1, 8, 23);
		a.fallDamageMedium = p.UnpackSingle(1, 8, 23);
		a.fallDamageMinimum = p.UnpackSingle(1, 8, 23);
		a.fallDamageSpeedMaximum = p.UnpackSingle(1, 8, 23);
		a.fallDamageSpeedMedium = p.UnpackSingle(1, 8, 23);
		a.fallDamageSpeedMinimum = p.UnpackSingle(1, 8, 23);
		a.flinchAmountPerDamageUnit = p.UnpackSingle(1, 8, 23);
		a.flinchLimit = p.UnpackSingle(1, 8, 23);
		a.flinchSpeed = p.UnpackSingle(1, 8, 23);
		a.grenadeCount = p.UnpackSingle(1, 8, 23);
		a.grenadeMaxDamage = p.UnpackSingle(1, 8, 23);
		a.grenadeMaxDamageDistance = p.UnpackSingle(1, 8, 23);
		a.grenadeMinDamage = p.UnpackSingle(1, 8, 23);
		a.grenadeMinDamageDistance = p.UnpackSingle(1, 8, 23);
		a.gunKickCenterAccMagnitude = p.UnpackSingle(1, 8, 23);
		a.gunKickDeadZone = p.UnpackSingle(1, 8, 23);
		a.gunKickLimitX = p.UnpackSingle(1, 8, 23);
		a.gunKickLimitY = p.UnpackSingle(1, 8, 23);
		a.gunKickReducedKickBullets = p.UnpackSingle(1, 8, 23);
		a.gunKickReducedKickPercent = p.UnpackSingle(1, 8, 23);
		a.gunKickSpeedDecay = p.UnpackSingle(1, 8, 23);
		a.gunKickSpeedMax = p.UnpackSingle(1, 8, 23);
		a.gunKickStaticDecay = p.UnpackSingle(1, 8, 23);
		a.gunKickVelocityDeadZone = p.UnpackSingle(1, 8, 23);
		a.gunKickVMaxX = p.UnpackSingle(1, 8, 23);
		a.gunKickVMaxY = p.UnpackSingle(1, 8, 23);
		a.gunKickVMinX = p.UnpackSingle(1, 8, 23);
		a.gunKickVMinY = p.UnpackSingle(1, 8, 23);
		a.health = p.UnpackSingle(1, 8, 23);
		a.jumpCDMinToJump = p.UnpackSingle(1, 8, 23);
		a.jumpCDRegainSpeed = p.UnpackSingle(1, 8, 23);
		a.knifeDamageMin = p.UnpackSingle(1, 8, 23);
		a.knifeDamagePercent = p.UnpackSingle(1, 8, 23);
		a.knifeDuration = p.UnpackSingle(1, 8, 23);
		a.knifeRadius = p.UnpackSingle(1, 8, 23);
		a.knifeRange = p.UnpackSingle(1, 8, 23);
		a.landingFrictionMultiplier = p.UnpackSingle(1, 8, 23);
		a.markEnemyTime = p.UnpackSingle(1, 8, 23);
		a.maxAirSpeed = p.UnpackSingle(1, 8, 23);
		a.mineCount = p.UnpackSingle(1, 8, 23);
		a.mineExplosionDelay = p.UnpackSingle(1, 8, 23);
		a.mineMaxDamage = p.UnpackSingle(1, 8, 23);
		a.mineMaxDamageDistance = p.UnpackSingle(1, 8, 23);
		a.mineMinDamage = p.UnpackSingle(1, 8, 23);
		a.mineMinDamageDistance = p.UnpackSingle(1, 8, 23);
		a.pickupAmmo = p.UnpackSingle(1, 8, 23);
		a.pickupHealth = p.UnpackSingle(1, 8, 23);
		a.regenerationAmount = p.UnpackSingle(1, 8, 23);
		a.regenerationCooldown = p.UnpackSingle(1, 8, 23);
		a.regenerationThreshold = p.UnpackSingle(1, 8, 23);
		a.regenerationTickTime = p.UnpackSingle(1, 8, 23);
		a.reloadOneByOne = p.UnpackSingle(1, 8, 23);
		a.seeAllyTraps = p.UnpackSingle(1, 8, 23);
		a.seeEnemyTraps = p.UnpackSingle(1, 8, 23);
		a.seeMarkedEnemyThroughTheWalls = p.UnpackSingle(1, 8, 23);
		a.shockDecayTime = p.UnpackSingle(1, 8, 23);
		a.shockFrictionMultiplier = p.UnpackSingle(1, 8, 23);
		a.sniper = p.UnpackSingle(1, 8, 23);
		a.sniperSwayAmplitude = p.UnpackSingle(1, 8, 23);
		a.sniperSwayAmplitudeMultiplier = p.UnpackSingle(1, 8, 23);
		a.sniperSwayIncreaseSpeed = p.UnpackSingle(1, 8, 23);
		a.sniperSwaySpeedPitch = p.UnpackSingle(1, 8, 23);
		a.sniperSwaySpeedYaw = p.UnpackSingle(1, 8, 23);
		a.sniperSwayStabilizationSpeed = p.UnpackSingle(1, 8, 23);
		a.speedLimitBackward = p.UnpackSingle(1, 8, 23);
		a.speedLimitBackwardAim = p.UnpackSingle(1, 8, 23);
		a.speedLimitForward = p.UnpackSingle(1, 8, 23);
		a.speedLimitForwardAim = p.UnpackSingle(1, 8, 23);
		a.speedLimitSide = p.UnpackSingle(1, 8, 23);
		a.speedLimitSideAim = p.UnpackSingle(1, 8, 23);
		a.spreadADS = p.UnpackSingle(1, 8, 23);
		a.spreadDecayRate = p.UnpackSingle(1, 8, 23);
		a.spreadFireAdd = p.UnpackSingle(1, 8, 23);
		a.spreadMax = p.UnpackSingle(1, 8, 23);
		a.spreadMin = p.UnpackSingle(1, 8, 23);
		a.spreadMoveAddRate = p.UnpackSingle(1, 8, 23);
		a.viewKickCenterAccMagnitude = p.UnpackSingle(1, 8, 23);
		a.viewKickPitchLimit = p.UnpackSingle(1, 8, 23);
		a.viewKickReducedKickBullets = p.UnpackSingle(1, 8, 23);
		a.viewKickReducedKickPercent = p.UnpackSingle(1, 8, 23);
		a.viewKickVMaxX = p.UnpackSingle(1, 8, 23);
		a.viewKickVMaxY = p.UnpackSingle(1, 8, 23);
		a.viewKickVMinX = p.UnpackSingle(1, 8, 23);
		a.viewKickVMinY = p.UnpackSingle(1, 8, 23);
		a.viewKickYawLimit = p.UnpackSingle(1, 8, 23);
		a.weaponAmmoInClip = p.UnpackSingle(1, 8, 23);
		a.weaponAmmoInInventory = p.UnpackSingle(1, 8, 23);
		a.weaponArmourPenetration = p.UnpackSingle(1, 8, 23);
		a.weaponDamageArm = p.UnpackSingle(1, 8, 23);
		a.weaponDamageBody = p.UnpackSingle(1, 8, 23);
		a.weaponDamageHead = p.UnpackSingle(1, 8, 23);
		a.weaponDamageLeg = p.UnpackSingle(1, 8, 23);
		a.weaponDamageOnMaxDistance = p.UnpackSingle(1, 8, 23);
		a.weaponDamageOnMinDistance = p.UnpackSingle(1, 8, 23);
		a.weaponFireBurstInterval = p.UnpackSingle(1, 8, 23);
		a.weaponFireBurstLength = p.UnpackSingle(1, 8, 23);
		a.weaponFireRate = p.UnpackSingle(1, 8, 23);
		a.weaponHideDuration = p.UnpackSingle(1, 8, 23);
		a.weaponMaxDistance = p.UnpackSingle(1, 8, 23);
		a.weaponMinDistance = p.UnpackSingle(1, 8, 23);
		a.weaponReloadActualPercent = p.UnpackSingle(1, 8, 23);
		a.weaponReloadBeginDuration = p.UnpackSingle(1, 8, 23);
		a.weaponReloadCancelDuration = p.UnpackSingle(1, 8, 23);
		a.weaponReloadDuration = p.UnpackSingle(1, 8, 23);
		a.weaponReloadEndDuration = p.UnpackSingle(1, 8, 23);
		a.weaponReloadFullDuration = p.UnpackSingle(1, 8, 23);
		// Last read, matching the last PackSingle in DoCPack. The counts on both sides must stay
		// equal.
		a.weaponShowDuration = p.UnpackSingle(1, 8, 23);
	}

	/// <summary>
	/// Compares the fields with float == joined by &amp;&amp;, so it stops at the first field that
	/// differs. The order here starts with health and does not follow the pack order, which affects
	/// only how early the test can stop.
	/// </summary>
	public static bool DoCompare(
		ref Common.CharacterSheetParams a,
		ref Common.CharacterSheetParams b
	) {
		// Float == means a field holding NaN never equals itself, so two copies of such a struct
		// compare unequal, while 0.0 and -0.0 compare equal.
		return a.health == b.health
			&& a.armour == b.armour
			&& a.endurance == b.endurance
			&& a.enduranceRegen == b.enduranceRegen
			&& a.enduranceDepletionRun == b.enduranceDepletionRun
			&& a.enduranceDepletionHoldBreath == b.enduranceDepletionHoldBreath
			&& a.enduranceRequiredToRun == b.enduranceRequiredToRun
			&& a.enduranceRequiredToHoldBreath == b.enduranceRequiredToHoldBreath
			&& a.avatarHeight == b.avatarHeight
			&& a.avatarHeightChangeSpeed == b.avatarHeightChangeSpeed
			&& a.seeEnemyTraps == b.seeEnemyTraps
			&& a.seeAllyTraps == b.seeAllyTraps
			&& a.seeMarkedEnemyThroughTheWalls == b.seeMarkedEnemyThroughTheWalls
			&& a.markEnemyTime == b.markEnemyTime
			&& a.speedLimitForward == b.speedLimitForward
			&& a.speedLimitBackward == b.speedLimitBackward
			&& a.speedLimitSide == b.speedLimitSide
			&& a.speedLimitForwardAim == b.speedLimitForwardAim
			&& a.speedLimitBackwardAim == b.speedLimitBackwardAim
			&& a.speedLimitSideAim == b.speedLimitSideAim
			&& a.maxAirSpeed == b.maxAirSpeed
			&& a.landingFrictionMultiplier == b.landingFrictionMultiplier
			&& a.shockFrictionMultiplier == b.shockFrictionMultiplier
			&& a.shockDecayTime == b.shockDecayTime
			&& a.enableToShootChangeSpeed == b.enableToShootChangeSpeed
			&& a.aimingSpeed == b.aimingSpeed
			&& a.defaultWorldCameraFov == b.defaultWorldCameraFov
			&& a.aimWorldCameraFov == b.aimWorldCameraFov
			&& a.weaponAmmoInClip == b.weaponAmmoInClip
			&& a.weaponAmmoInInventory == b.weaponAmmoInInventory
			&& a.weaponReloadDuration == b.weaponReloadDuration
			&& a.weaponReloadFullDuration == b.weaponReloadFullDuration
			&& a.weaponReloadBeginDuration == b.weaponReloadBeginDuration
			&& a.weaponReloadEndDuration == b.weaponReloadEndDuration
			&& a.weaponReloadCancelDuration == b.weaponReloadCancelDuration
			&& a.weaponReloadActualPercent == b.weaponReloadActualPercent
			&& a.weaponShowDuration == b.weaponShowDuration
			&& a.weaponHideDuration == b.weaponHideDuration
			&& a.weaponMinDistance == b.weaponMinDistance
			&& a.weaponMaxDistance == b.weaponMaxDistance
			&& a.weaponDamageOnMinDistance == b.weaponDamageOnMinDistance
			&& a.weaponDamageOnMaxDistance == b.weaponDamageOnMaxDistance
			&& a.weaponDamageHead == b.weaponDamageHead
			&& a.weaponDamageBody == b.weaponDamageBody
			&& a.weaponDamageArm == b.weaponDamageArm
			&& a.weaponDamageLeg == b.weaponDamageLeg
			&& a.weaponArmourPenetration == b.weaponArmourPenetration
			&& a.weaponFireBurstLength == b.weaponFireBurstLength
			&& a.weaponFireBurstInterval == b.weaponFireBurstInterval
			&& a.weaponFireRate == b.weaponFireRate
			&& a.bulletsPerShot == b.bulletsPerShot
			&& a.viewKickReducedKickBullets == b.viewKickReducedKickBullets
			&& a.viewKickReducedKickPercent == b.viewKickReducedKickPercent
			&& a.viewKickVMinX == b.viewKickVMinX
			&& a.viewKickVMaxX == b.viewKickVMaxX
			&& a.viewKickVMinY == b.viewKickVMinY
			&& a.viewKickVMaxY == b.viewKickVMaxY
			&& a.viewKickCenterAccMagnitude == b.viewKickCenterAccMagnitude
			&& a.viewKickPitchLimit == b.viewKickPitchLimit
			&& a.viewKickYawLimit == b.viewKickYawLimit
			&& a.flinchAmountPerDamageUnit == b.flinchAmountPerDamageUnit
			&& a.flinchSpeed == b.flinchSpeed
			&& a.flinchLimit == b.flinchLimit
			&& a.gunKickReducedKickBullets == b.gunKickReducedKickBullets
			&& a.gunKickReducedKickPercent == b.gunKickReducedKickPercent
			&& a.gunKickVMinX == b.gunKickVMinX
			&& a.gunKickVMaxX == b.gunKickVMaxX
			&& a.gunKickVMinY == b.gunKickVMinY
			&& a.gunKickVMaxY == b.gunKickVMaxY
			&& a.gunKickCenterAccMagnitude == b.gunKickCenterAccMagnitude
			&& a.gunKickSpeedMax == b.gunKickSpeedMax
			&& a.gunKickSpeedDecay == b.gunKickSpeedDecay
			&& a.gunKickStaticDecay == b.gunKickStaticDecay
			&& a.gunKickLimitX == b.gunKickLimitX
			&& a.gunKickLimitY == b.gunKickLimitY
			&& a.gunKickDeadZone == b.gunKickDeadZone
			&& a.gunKickVelocityDeadZone == b.gunKickVelocityDeadZone
			&& a.spreadMoveAddRate == b.spreadMoveAddRate
			&& a.spreadDecayRate == b.spreadDecayRate
			&& a.spreadFireAdd == b.spreadFireAdd
			&& a.spreadADS == b.spreadADS
			&& a.spreadMin == b.spreadMin
			&& a.spreadMax == b.spreadMax
			&& a.sniper == b.sniper
			&& a.sniperSwaySpeedPitch == b.sniperSwaySpeedPitch
			&& a.sniperSwaySpeedYaw == b.sniperSwaySpeedYaw
			&& a.sniperSwayAmplitude == b.sniperSwayAmplitude
			&& a.sniperSwayAmplitudeMultiplier == b.sniperSwayAmplitudeMultiplier
			&& a.sniperSwayStabilizationSpeed == b.sniperSwayStabilizationSpeed
			&& a.sniperSwayIncreaseSpeed == b.sniperSwayIncreaseSpeed
			&& a.reloadOneByOne == b.reloadOneByOne
			&& a.regenerationCooldown == b.regenerationCooldown
			&& a.regenerationThreshold == b.regenerationThreshold
			&& a.regenerationAmount == b.regenerationAmount
			&& a.regenerationTickTime == b.regenerationTickTime
			&& a.fallDamageSpeedMinimum == b.fallDamageSpeedMinimum
			&& a.fallDamageSpeedMedium == b.fallDamageSpeedMedium
			&& a.fallDamageSpeedMaximum == b.fallDamageSpeedMaximum
			&& a.fallDamageMinimum == b.fallDamageMinimum
			&& a.fallDamageMedium == b.fallDamageMedium
			&& a.fallDamageMaximum == b.fallDamageMaximum
			&& a.jumpCDRegainSpeed == b.jumpCDRegainSpeed
			&& a.jumpCDMinToJump == b.jumpCDMinToJump
			&& a.mineMinDamage == b.mineMinDamage
			&& a.mineMaxDamage == b.mineMaxDamage
			&& a.mineMinDamageDistance == b.mineMinDamageDistance
			&& a.mineMaxDamageDistance == b.mineMaxDamageDistance
			&& a.mineCount == b.mineCount
			&& a.mineExplosionDelay == b.mineExplosionDelay
			&& a.grenadeMinDamage == b.grenadeMinDamage
			&& a.grenadeMaxDamage == b.grenadeMaxDamage
			&& a.grenadeMinDamageDistance == b.grenadeMinDamageDistance
			&& a.grenadeMaxDamageDistance == b.grenadeMaxDamageDistance
			&& a.grenadeCount == b.grenadeCount
			&& a.beaconDetectionRange == b.beaconDetectionRange
			&& a.beaconCount == b.beaconCount
			&& a.knifeRange == b.knifeRange
			&& a.knifeRadius == b.knifeRadius
			&& a.knifeDamagePercent == b.knifeDamagePercent
			&& a.knifeDamageMin == b.knifeDamageMin
			&& a.knifeDuration == b.knifeDuration
			&& a.pickupAmmo == b.pickupAmmo
			&& a.pickupHealth == b.pickupHealth;
	}

	/// <summary>
	/// A Card is equal to another only when the names match.
	/// </summary>
	public static bool DoCompare(
		ref Common.Card a,
		ref Common.Card b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// Compares only state, as do the CardBodyState and CardMoveState overloads that follow.
	/// </summary>
	public static bool DoCompare(
		ref Common.CardAimState a,
		ref Common.CardAimState b
	) {
		return a.state == b.state;
	}

	public static bool DoCompare(
		ref Common.CardBodyState a,
		ref Common.CardBodyState b
	) {
		return a.state == b.state;
	}

	public static bool DoCompare(
		ref Common.CardMoveState a,
		ref Common.CardMoveState b
	) {
		return a.state == b.state;
	}

	/// <summary>
	/// Both weapon and level must be equal, so the same weapon at another level counts as
	/// different.
	/// </summary>
	public static bool DoCompare(
		ref Common.CardWeaponLevel a,
		ref Common.CardWeaponLevel b
	) {
		return a.weapon == b.weapon
			&& a.level == b.level;
	}

	/// <summary>
	/// Same shape as the BaseCharacterSheetName pack: only name, with the 256 argument that
	/// DoCUnpack repeats.
	/// </summary>
	public static void DoCPack(
		ref Common.CharSheetParamName a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.CharSheetParamName a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
	}

	/// <summary>
	/// The same ordinal string == as the other name comparisons, with case counted.
	/// </summary>
	public static bool DoCompare(
		ref Common.CharSheetParamName a,
		ref Common.CharSheetParamName b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// The field's type is CharSheetParamModifierOperator, which differs from the component name.
	/// It is cast to uint for packing with the argument 1, and DoCUnpack reads it back with that
	/// same argument.
	/// </summary>
	public static void DoCPack(
		ref Common.CharSheetParamOperator a,
		BitPacker p
	) {
		p.PackUInt32((uint)a.oper, 1);
	}

	public static void DoCUnpack(
		ref Common.CharSheetParamOperator a,
		BitPacker p
	) {
		// Casting an integer to a C# enum does no range check, so whatever UnpackUInt32 returns is
		// stored as the operator.
		a.oper = (Common.CharSheetParamModifierOperator)p.UnpackUInt32(1);
	}

	public static bool DoCompare(
		ref Common.CharSheetParamOperator a,
		ref Common.CharSheetParamOperator b
	) {
		return a.oper == b.oper;
	}

	/// <summary>
	/// A ModifierValue is equal only when card, charSheetParamName and value all match.
	/// </summary>
	public static bool DoCompare(
		ref Common.ModifierValue a,
		ref Common.ModifierValue b
	) {
		return a.card == b.card
			&& a.charSheetParamName == b.charSheetParamName
			&& a.value == b.value;
	}
}
