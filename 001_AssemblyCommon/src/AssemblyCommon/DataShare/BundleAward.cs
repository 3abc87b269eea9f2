/*
 * Empty component struct with no fields; only its presence carries meaning.
 */
namespace Common
{
    public struct BundleAward: ES.IComponent
    {
    }
}
