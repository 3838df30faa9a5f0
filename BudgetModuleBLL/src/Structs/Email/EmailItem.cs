/*
 * Holds a department name, a period name and that period's due date; the constructor sets all
 * three.
 */
using System;

namespace BudgetModule.BLL.Structs.Email
{
    public struct EmailItem
    {

        public EmailItem(string departmentName, string periodName, DateTime dueDate)
        {
            DepartmentName = departmentName;
            PeriodName = periodName;
            PeriodDueDate = dueDate;
        }

        public string DepartmentName { get; set; }
        public string PeriodName { get; set; }
        public DateTime PeriodDueDate { get; set; }
    }
}
