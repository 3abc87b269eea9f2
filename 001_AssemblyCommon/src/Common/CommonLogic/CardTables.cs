/*
 * Declares the card-related tables and ID range of a TableSet, which TableSet walks by reflection
 * to reset, clear, copy, merge and pack.
 */
using System;
namespace Common
{
	public class CardTables : ES.TableSet<CardTables>
	{
		public ES.Table<Card> card;
		public ES.Table<ModifierValue> modifierValue;

		[DontPack]
		public ES.Table<MegaCardPiece> megaCardPiece;
		
		/// <summary>
		/// Reset builds this range from the Range attribute's minimum, so its entity IDs start at
		/// 1.
		/// </summary>
		[ES.Range(1ul, ulong.MaxValue)]
		public ES.EIDRange megaCardEntity;
		public ES.Table<CardMoveState> cardMoveState;
		public ES.Table<CardBodyState> cardBodyState;
		public ES.Table<CardAimState> cardAimState;
		public ES.Table<CardWeaponLevel> cardWeaponLevel;
		public ES.Table<CharacterSheetParams> baseCharacterSheetParams;
		public ES.Table<BaseCharacterSheetName> baseCharacterSheetName;
		public ES.Table<CharSheetParamName> charSheetParamName;
		public ES.Table<CharSheetParamOperator> charSheetParamOperator;
	}
}
