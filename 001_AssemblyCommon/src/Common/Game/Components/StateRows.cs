/*
 * Empty marker components for body, death, avatar destruction, possession deterioration,
 * visibility queries and responses, regeneration, RNG state, spawn points and zones, and targets.
 * A row's id and its table carry all their meaning.
 */
namespace Common.Game
{
    public struct Body: ES.IComponent
    {
    }

    public struct Death: ES.IComponent
    {
    }

    public struct DestroyAvatar: ES.IComponent
    {
    }

    public struct PossessionDeterioration: ES.IComponent
    {
    }

    public struct QueryVisible: ES.IComponent
    {
    }

    public struct Regeneration: ES.IComponent
    {
    }

    public struct ResponseVisible: ES.IComponent
    {
    }

    public struct RngState: ES.IComponent
    {
    }

    public struct SpawnPoint: ES.IComponent
    {
    }

    public struct SpawnZone: ES.IComponent
    {
    }

    public struct Target: ES.IComponent
    {
    }
}
