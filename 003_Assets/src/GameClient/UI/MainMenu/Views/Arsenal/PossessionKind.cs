/*
 * Two possession kinds, with Normal as the default value, zero.
 */
namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public enum PossessionKind
    {
        Normal,
        Lease
    }
}
