using System.Runtime.Serialization.Formatters.Binary;
using ES.InternalHelpers;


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
