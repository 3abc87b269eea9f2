using ES;
using Common;

public static partial class ILGenerated
{
}
