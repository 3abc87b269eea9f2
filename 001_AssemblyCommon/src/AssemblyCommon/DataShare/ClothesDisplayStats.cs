/*
 * Holds six float display characteristics for a row that must also carry the clothes attribute; no
 * range or default is declared for any of them.
 */
using System.Runtime.Serialization.Formatters.Binary;
using ES;


namespace Common
{
    [ES.Constraints.RequireAttribute("clothes")]
    public struct ClothesDisplayStats: ES.IComponent
    {
        public float           characteristic1;
        public float           characteristic2;
        public float           characteristic3;
        public float           characteristic4;
        public float           characteristic5;
        public float           characteristic6;
    }
}
