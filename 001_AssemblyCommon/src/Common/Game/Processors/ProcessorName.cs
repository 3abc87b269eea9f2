namespace Common.Game
{
    // имена процессоров тика, в порядке их выполнения
    public enum ProcessorName
    {
        PROCESSOR_CHARACTER_SHEET_PARAMS,
        PROCESSOR_ADD_INPUT_COMMANDS,
        PRODUCE_CHARACTER_INPUT_ACTIONS,
        PROCESSOR_MOVE_CHARACTER_CONTROLLERS,
        PROCESSOR_BARREL_DIRECTION,
        GetCharacterControllerVars,
    }
}
