public static partial class ILGenerated
{
  /// <summary>
  /// Writes every card table of set a into b, one PackFull call per table, in a fixed order that
  /// DoUnpackFull repeats.
  /// </summary>
  public static void DoPackFull(ES.TableSet<Common.CardTables> a, Common.BitPacker b)
  {
    // Each call casts a to Common.CardTables to reach one table field and passes the same packer
    // b, so the tables are packed one after another.
    ES.TablePacker.PackFull<Common.BaseCharacterSheetName>(((Common.CardTables)a).baseCharacterSheetName, b);
    ES.TablePacker.PackFull<Common.CharacterSheetParams>(((Common.CardTables)a).baseCharacterSheetParams, b);
    ES.TablePacker.PackFull<Common.Card>(((Common.CardTables)a).card, b);
    ES.TablePacker.PackFull<Common.CardAimState>(((Common.CardTables)a).cardAimState, b);
    ES.TablePacker.PackFull<Common.CardBodyState>(((Common.CardTables)a).cardBodyState, b);
    ES.TablePacker.PackFull<Common.CardMoveState>(((Common.CardTables)a).cardMoveState, b);
    ES.TablePacker.PackFull<Common.CardWeaponLevel>(((Common.CardTables)a).cardWeaponLevel, b);
    ES.TablePacker.PackFull<Common.CharSheetParamName>(((Common.CardTables)a).charSheetParamName, b);
    ES.TablePacker.PackFull<Common.CharSheetParamOperator>(((Common.CardTables)a).charSheetParamOperator, b);
    ES.TablePacker.PackFull<Common.ModifierValue>(((Common.CardTables)a).modifierValue, b);
  }

  /// <summary>
  /// Reads the tables from b back into set a with UnpackFull, in the order DoPackFull wrote them.
  /// When a table is added, removed or moved, change both methods together so each read pairs with
  /// its write.
  /// </summary>
  public static void DoUnpackFull(ES.TableSet<Common.CardTables> a, Common.BitPacker b)
  {
    ES.TablePacker.UnpackFull<Common.BaseCharacterSheetName>(((Common.CardTables)a).baseCharacterSheetName, b);
    ES.TablePacker.UnpackFull<Common.CharacterSheetParams>(((Common.CardTables)a).baseCharacterSheetParams, b);
    ES.TablePacker.UnpackFull<Common.Card>(((Common.CardTables)a).card, b);
    ES.TablePacker.UnpackFull<Common.CardAimState>(((Common.CardTables)a).cardAimState, b);
    ES.TablePacker.UnpackFull<Common.CardBodyState>(((Common.CardTables)a).cardBodyState, b);
    ES.TablePacker.UnpackFull<Common.CardMoveState>(((Common.CardTables)a).cardMoveState, b);
    ES.TablePacker.UnpackFull<Common.CardWeaponLevel>(((Common.CardTables)a).cardWeaponLevel, b);
    ES.TablePacker.UnpackFull<Common.CharSheetParamName>(((Common.CardTables)a).charSheetParamName, b);
    ES.TablePacker.UnpackFull<Common.CharSheetParamOperator>(((Common.CardTables)a).charSheetParamOperator, b);
    // This last read, modifierValue, pairs with the last write in DoPackFull.
    ES.TablePacker.UnpackFull<Common.ModifierValue>(((Common.CardTables)a).modifierValue, b);
  }

}
