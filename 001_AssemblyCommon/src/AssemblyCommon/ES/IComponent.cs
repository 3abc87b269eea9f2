/*
 * Empty marker interface implemented by the component structs here and by the Explosion class.
 */
namespace ES
{
    public interface IComponent
    {
    }
}
