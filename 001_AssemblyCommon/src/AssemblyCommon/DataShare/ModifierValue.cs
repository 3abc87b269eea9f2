/*
 * Pairs a card with a charSheetParamName reference and a float value defaulting to 0; with no
 * uniqueness declared, one card may hold several rows.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    public struct ModifierValue: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("card")]
        public UInt64           card;
        [ES.Constraints.ReferAttribute("charSheetParamName")]
        public UInt64           charSheetParamName;
        [ES.Definitions.Default(0.0f, true)]
        public Single           value;
    }
}
