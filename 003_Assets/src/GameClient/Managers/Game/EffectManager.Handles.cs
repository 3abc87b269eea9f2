namespace GameClient.Managers.Game
{
	public partial class EffectManager
	{
		// выстрел, для которого создан эффект
		public struct WeaponShotEffectHandle : ES.IComponent
		{
		}

		// попадание, для которого создан эффект
		public struct WeaponHitEffectHandle : ES.IComponent
		{
		}
	}
}
