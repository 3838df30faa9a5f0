/*
 * Returns the fixed column layout for a sheet of a given import type, as an ordered list with one
 * ColumnConfig per column, each built from a single number. The three layouts are hard-coded. All
 * of them start with 12 and end with 60, and an import type without a layout gets an empty list.
 */
using System.Collections.Generic;
using BudgetModule.BLL.Structs.Excel;
using BudgetModuleModels.Enums;

namespace BudgetModule.BLL.Helpers.Import
{
    public static class ExcelColumnHelper
    {
        /// <summary>
        /// A new list is built on every call, so a caller that changes the result does not affect
        /// later calls.
        /// </summary>
        public static IEnumerable<ColumnConfig> GetColoumnLayout(ImportType type)
        {
            List<ColumnConfig> widths = new List<ColumnConfig>();
            switch (type)
            {
                // SDBIP has 17 entries: 12 and 32, then six pairs of 32 and 35, then 28, 20 and
                // 60.
                case ImportType.SDBIP:
                    widths.Add(new ColumnConfig(12));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(35));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(35));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(35));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(35));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(35));
                    widths.Add(new ColumnConfig(32));
                    widths.Add(new ColumnConfig(35));
                    widths.Add(new ColumnConfig(28));
                    widths.Add(new ColumnConfig(20));
                    widths.Add(new ColumnConfig(60));
                    break;
                // Budget has 15 entries: 12 and 40, then twelve entries of 23, then 60.
                case ImportType.Budget:
                    widths.Add(new ColumnConfig(12));
                    widths.Add(new ColumnConfig(40));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(23));
                    widths.Add(new ColumnConfig(60));
                    break;
                // Actual has 6 entries: 12 and 42, then three entries of 30, then 60.
                case ImportType.Actual:
                    widths.Add(new ColumnConfig(12));
                    widths.Add(new ColumnConfig(42));
                    widths.Add(new ColumnConfig(30));
                    widths.Add(new ColumnConfig(30));
                    widths.Add(new ColumnConfig(30));
                    widths.Add(new ColumnConfig(60));
                    break;
            }

            // Any ImportType without a case above falls through the switch, so this returns an
            // empty list.
            return widths;
        }
    }
}
