using ES;
using Bearded.Utilities;
using MemberwiseEquality;
using Common;
using Common.Meta;
using Common.Meta.Attributes;
using Common.Meta.Database;
using Common.Meta.Parsing;
using Common.Meta.Queries;
using Experimental;
using Experimental.Generator;
using Experimental.ComponentTables;

public static partial class ILGenerated
{
}
