/*
 * Links a funding grant id to an allocated amount and its budget lines; all three are set only
 * through the constructor.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Structs
{
    public struct FundingAllocation
    {
        public long FundingGrantId { get; private set; }
        public double AllocatedAmount { get; private set; }

        /// <summary>
        /// Holds the sequence passed in, so a lazy sequence is evaluated again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<BudgetLine> BudgetLines { get; private set; }

        public FundingAllocation(long fundingGrantId, double allocatedAmount, IEnumerable<BudgetLine> budgetLines)
        {
            FundingGrantId = fundingGrantId;
            AllocatedAmount = allocatedAmount;
            BudgetLines = budgetLines;
        }
    }
}
