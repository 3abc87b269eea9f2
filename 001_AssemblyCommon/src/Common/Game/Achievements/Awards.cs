/*
 * Empty award marker components: a row's id and the table that holds it carry all their meaning.
 * AchievementTables gives each of them a table field, and SelfKill is held under the field named
 * suicide.
 */
namespace Common.Game
{
    public struct AssistKill: ES.IComponent
    {
    }

    public struct BackStab: ES.IComponent
    {
    }

    public struct ComeBack: ES.IComponent
    {
    }

    public struct DoubleHeadShot: ES.IComponent
    {
    }

    public struct DoubleKill: ES.IComponent
    {
    }

    public struct FarKill: ES.IComponent
    {
    }

    public struct FirstKill: ES.IComponent
    {
    }

    public struct HeadShot: ES.IComponent
    {
    }

    public struct JumpKill: ES.IComponent
    {
    }

    public struct KingSlayer: ES.IComponent
    {
    }

    public struct MultiKill: ES.IComponent
    {
    }

    public struct QuadrupleKill: ES.IComponent
    {
    }

    public struct RescueKill: ES.IComponent
    {
    }

    public struct Rescuer: ES.IComponent
    {
    }

    public struct Revenge: ES.IComponent
    {
    }

    public struct SelfKill: ES.IComponent
    {
    }

    public struct TeamKill: ES.IComponent
    {
    }

    /// <summary>
    /// This is the only struct here with no table field in AchievementTables.
    /// </summary>
    public struct TeamKillForLife: ES.IComponent
    {
    }

    public struct TripleKill: ES.IComponent
    {
    }

    public struct ZombieKill: ES.IComponent
    {
    }
}
