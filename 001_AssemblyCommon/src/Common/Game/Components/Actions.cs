/*
 * Empty action marker components; a row's id and the table that holds it are their whole content,
 * with no data fields.
 */
namespace Common.Game
{
    public struct Consume: ES.IComponent
    {
    }

    public struct Kick: ES.IComponent
    {
    }

    public struct KnifeAction: ES.IComponent
    {
    }

    public struct Marker: ES.IComponent
    {
    }

    public struct QteAction: ES.IComponent
    {
    }

    public struct StartChangingWeapon: ES.IComponent
    {
    }

    public struct TakeDropAction: ES.IComponent
    {
    }

    public struct UseConsumables: ES.IComponent
    {
    }
}
