/*
 * Holds the fixed row and column positions used when reading import spreadsheets of accounts,
 * budgets and actuals. The values are grouped by sheet type and repeat across groups
 * (ACCOUNTDESCRIPTION, ACCOUNT_NAME, YEAR and SCOA_VERSION are all 1), so each one is meaningful
 * only against the sheet it belongs to. They are static readonly rather than const, so callers
 * read them at run time.
 */
#region


#endregion

#region

#endregion

namespace BudgetModule.BLL.Models.Import
{
    public static class Columns
    {
        public static readonly string ERROR_COLUMN_NAME = "Error";

        /// <summary>
        /// The general information row and the first data row differ between accounts sheets (12
        /// and 18) and budget sheets (14 and 19); actuals sheets only have a start row, 14.
        /// </summary>
        public static readonly int GENERAL_INFORMATION_ROW_ACCOUNTS = 12;
        public static readonly int GENERAL_INFORMATION_ROW_BUDGETS = 14;

        public static readonly int SCOA_VERSION = 1;

        public static readonly int YEAR = 1;
        public static readonly int BUDGET_TYPE = 2;

        public static readonly int START_ROW_ACCOUNTS = 18;
        public static readonly int START_ROW_BUDGETS = 19;

        public static readonly int START_ROW_ACTUALS = 14;

        //accounts sheets
        public static readonly int ACCOUNTDESCRIPTION = 1;
        /// <summary>
        /// Each segment takes a code column followed by its description column, so segment n sits
        /// at 2n and its description at 2n+1, up to segment 6 at 12 and 13. Segment 7 has only a
        /// description column, at 14.
        /// </summary>
        public static readonly int SEGMENT1 = 2;
        public static readonly int SEGMENT1DESCRIPTION = 3;
        public static readonly int SEGMENT2 = 4;
        public static readonly int SEGMENT2DESCRIPTION = 5;

        public static readonly int SEGMENT3 = 6;
        public static readonly int SEGMENT3DESCRIPTION = 7;
        public static readonly int SEGMENT4 = 8;
        public static readonly int SEGMENT4DESCRIPTION = 9;
        public static readonly int SEGMENT5 = 10;
        public static readonly int SEGMENT5DESCRIPTION = 11;
        public static readonly int SEGMENT6 = 12;
        public static readonly int SEGMENT6DESCRIPTION = 13;
        public static readonly int SEGMENT7DESCRIPTION = 14;
        public static readonly int SDBIP_CODE = 15;


        //budget sheets
        public static readonly int ACCOUNT_NAME = 1;
        /// <summary>
        /// The twelve month amounts occupy consecutive columns starting with July at 2 and ending
        /// with June at 13.
        /// </summary>
        public static readonly int JUL_AMOUNT = 2;
        public static readonly int AUG_AMOUNT = 3;
        public static readonly int SEP_AMOUNT = 4;
        public static readonly int OCT_AMOUNT = 5;
        public static readonly int NOV_AMOUNT = 6;
        public static readonly int DEC_AMOUNT = 7;
        public static readonly int JAN_AMOUNT = 8;
        public static readonly int FEB_AMOUNT = 9;
        public static readonly int MAR_AMOUNT = 10;
        public static readonly int APR_AMOUNT = 11;
        public static readonly int MAY_AMOUNT = 12;
        public static readonly int JUN_AMOUNT = 13;

        //actuals sheets
        public static readonly int ACTUAL_YEAR = 2;
        public static readonly int ACTUAL_MONTH = 3;

        public static readonly int ACTUAL_CREDIT = 4;
        public static readonly int ACTUAL_DEBIT = 5;
    }
}
