/*
 * Table set with a single table of InputAction components.
 */
namespace Common.Game
{
    public class InputActionTables : ES.TableSet<InputActionTables>
    {
        public ES.Table<InputAction> inputAction;
    }
}
