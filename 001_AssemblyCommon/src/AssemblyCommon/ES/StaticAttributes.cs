/*
 * Two description interfaces; only the attribute description exposes a Group alongside
 * PackDescJSON.
 */
using System.Runtime.Serialization.Formatters.Binary;


namespace ES
{
    public interface IAttributeDesc
    {
        string Group { get; }
        string PackDescJSON();
    }

    public interface IAttributeComponentDesc
    {
        string PackDescJSON();
    }
}
