/*
 * Maps a function name and a node GUID to a CoreNonCoreMappingType value.
 */
using System;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Structs
{
    public struct FunctionCoreNonCoreMapping
    {
        public string Function { get; set; }
        public Guid NodeGuid { get; set; }
        public Enums.Enums.CoreNonCoreMappingType Type { get; set; }
    }
}
