/*
 * Links a piece card to a mega card; megaCard refers to card, while the pieceCard reference also
 * names cards.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    public struct MegaCardPiece: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("card")]
        public UInt64           megaCard;
        [ES.Constraints.ReferAttribute("cards", "card")]
        public UInt64           pieceCard;
    }
}
