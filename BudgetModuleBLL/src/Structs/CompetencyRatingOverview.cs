/*
 * Groups a PMS period and a batch with a set of employees and their competency ratings.
 */
using System.Collections.Generic;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.PMS;


namespace BudgetModule.BLL.Structs
{
   public struct CompetencyRatingOverview
    {
        public PmsPeriod Period { get; set; }
        public IEnumerable<Employee> Employees { get; set; }
        public ICollection<CompetencyRating> Ratings { get; set; }
        public Batch Batch { get; set; }
    }
}
