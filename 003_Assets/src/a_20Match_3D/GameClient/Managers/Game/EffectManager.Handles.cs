namespace GameClient.Managers.Game
{
    public partial class EffectManager
    {
        struct WeaponShotEffectHandle : ES.IComponent
        {
        }

        struct WeaponHitEffectHandle : ES.IComponent
        {
        }
    }
}
