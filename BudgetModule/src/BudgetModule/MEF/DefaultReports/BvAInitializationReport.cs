/*
 * Supplies a budget-versus-actuals report definition through a MEF export of
 * IReportInitializationModel: one spreadsheet layout, two SQL queries, and one extra database
 * name. The ReportModel getter builds the whole definition from literals each time it is read, and
 * nothing is cached or shared between reads. Both queries expand each budget line into one row per
 * period through a table-valued function. They then attach period, account, SDBIP/IDP, budget type
 * and status details through left joins. The second query adds commitments, ten account segments
 * and lookups into the SCOA database, whose name is what AdditionalDatabaseNameAccess returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using ElriDex.ReportModule.Enums;
using ElriDex.ReportModule.Models;
using ElriDex.ReportModule.Models.Interfaces;

namespace BudgetModule.MEF.DefaultReports
{
    /// <summary>
    /// Exported under the IReportInitializationModel contract so a MEF container can pick it up
    /// with other report models; it holds no state, so every instance yields equal definitions. The
    /// Obsolete attribute raises a compiler warning at any direct reference, and
    /// ExcludeFromCodeCoverage keeps it out of coverage figures.
    /// </summary>
    [Export(typeof(IReportInitializationModel))]
    [ExcludeFromCodeCoverage]
	[Obsolete("I don't think this initialization model is used anymore but for now will not remove code in order to keep this as reference")]
	public class BvAInitializationReport : IReportInitializationModel
    {
        /// <summary>
        /// Returns a freshly built ReportModel on every access, so a caller that changes the
        /// returned model, its layouts or its queries does not affect later reads.
        /// </summary>
        public IReportModel ReportModel
        {
            get
            {
                // The model pairs one layout with two queries in array order: first the plain
                // budget-versus-actuals rows, then the segment-level rows. Both queries start from
                // the budget line table and CROSS APPLY the month-transposing function, so a
                // budget line for which the function yields no rows drops out entirely. Every
                // later table is LEFT JOINed, so a missing match only nulls its columns and never
                // removes a row. Budget amounts pass through COALESCE, so a null monthly amount
                // shows as 0 rather than null.
                var model = new ReportModel
                {
                    Description = "Budget vs actuals",
                    Name = "BvA",
                    ReportType = ReportType.BIC,
                    ReportLayouts = new IReportLayout[]
                    {
                        new ReportLayout()
                        {
                            // The single layout is marked not saveable and names a macro-enabled
                            // .xlsm workbook template by a bare file name, with no directory part.
                            IsSaveable = false,
                            LayoutName = "BvA Full",
                            LayoutDescription = "Budgets vs Actuals full report",
                            TemplatePath = "Budget vs Actual reports.xlsm"
                        }
                    },
                    ReportQueries = new IReportQuery[]
                    {                       
                        new ReportQuery
                        {
                            // The first query, stored under table name bva, computes Actual as
                            // debit minus credit for every account regardless of its type, each
                            // cast to Decimal(22,5): debit 300 and credit 50 give 250. Variance is
                            // Budget minus Actual, so a budget of 1000 against that actual gives
                            // 750. Balances are matched on account and period together, so a
                            // period with no balance row yields Actual 0 through COALESCE. Rows
                            // are ordered by period and then account extension. PeriodDisplay
                            // concatenates fixed-width char conversions, so period 7 becomes "7"
                            // padded with two spaces before the separator.
                            QueryTableName = "bva",
                            Query = @"Select
--Get Budget information
BudgetFullYearAmount = COALESCE(BudL.FullYearAmount,0)
,BudgetType = BudY.BudgetType
--,BudgetStatus = BudY.BudgetStatus
,BudgetInternalVersion = BudH.InternalVersion
,BudgetVersion = BudH.Version
,BudgetTotal = BudH.TotalBudget
--Period information
,PeriodID = Per.idPeriod
,PeriodDate = Per.dPeriodDate
,Periodyear = PYear.cYearDescription + '  ' + CONVERT(char(10), PYear.dyearStartDate,126)
,PeriodDisplay = Convert(char(3),PeriodID) + ' - ' + Convert(char(3), Per.dPeriodDate, 0) + ' - ' + Convert(char(4),Year(PYear.dYearStartDate))
--Account information:
,AccountName = Acc.master_Sub_Account
,AccountType = AccT.cAccountTypeDescription
,AccountNameDORDERA = EAcc.Name
,AccountTypeDORDERA = AccTMPBM.cAccountTypeDescription

,ReportCategory = repcat.cDescription
--SDBIP and IDP information
,SdbipCode = SDBIP.Code
,SdbipName = SDBIP.Name
,SdbipActivity = SDBIP.Activity
,IDPCode = IDP.Code, IDPCode2 = IDP.Code
,IDPName = IDP.Name
,IDPVersion= IDP.Version
--Actuals information
,Budget = COALESCE(Mon.Amount,0)
,Actual = COALESCE(Cast(bal.fActualDebit as Decimal(22,5))-Cast(bal.fActualCredit as Decimal(22,5)),0)
,Variance = COALESCE(Mon.Amount,0) - COALESCE(Cast(bal.fActualDebit as Decimal(22,5))-Cast(bal.fActualCredit as Decimal(22,5)),0)
--VariencePercentage = COALESCE(Mon.Amount,0)/COALESCE(Mon.Amount,0) - COALESCE(Cast(bal.fActualDebit as Decimal(22,5))-Cast(bal.fActualCredit as Decimal(22,5)),0) *100
,BudgetType = btype.Name
,BudgetStatus = BudgetStatus.Name 
from _as_DORDERA_BudgetLine BudL
CROSS APPLY _asf_TransposeMonths(BudL.ID) Mon
LEFT JOIN _etblPeriod Per on Per.idPeriod = Mon .PeriodId
LEFT JOIN _etblPeriodYear PYear on Per.iYearID = PYear.idYear
LEFT JOIN _as_DORDERA_AccountExtension EAcc on EAcc.ID = BudL.AccountExtensionID
LEFT JOIN Accounts Acc on Acc.Accountlink = EAcc.AccountID
LEFT JOIN _etblGLAccountTypes AccT on AccT.idGLAccountType = Acc.IAccountType
LEFT JOIN _etblGLAccountTypes AccTMPBM on AccTMPBM.idGLAccountType = EAcc.AccountType
LEFT JOIN _etblGLReportCategory RepCat on RepCat.idReportCategory = Acc.IReportCategoryID
LEFT JOIN _etblAccBlnc bal on bal.iAccblncAccountID = Acc.Accountlink AND bal.iAccBlncPeriodID = Per.idPeriod
LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
LEFT JOIN _as_DORDERA_Sdbip SDBIP on SDBIP.ID = BudH.SDBIPID
LEFT JOIN _as_DORDERA_Idp IDP on IDP.ID = SDBIP.IdpID
LEFT JOIN _as_DORDERA_BudgetType btype on btype.ID = BudY.BudgetTypeId
LEFT JOIN 
 (SELECT 1 as ID,'Draft' as Name
  UNION
 SELECT 2 as ID,'Pending' as Name
  UNION
 SELECT 3 as ID,'Rejected' as Name
  UNION
 SELECT 4 as ID,'Approved' as Name) BudgetStatus on BudgetStatus.Id = BudY.Status

 Order by PeriodID,EAcc.ID

",
                            QueryDescription = "Budgets vs Actuals"
                        },
                        new ReportQuery
                        {
                            QueryTableName = "bvaSegments",
                            Query = @"Select
Accountlink = Acc.Accountlink
,EAccountLink = EAcc.ID
,BudgetlineID = BudgetLineID
--Get Budget information
,BudgetFullYearAmount = COALESCE(BudL.FullYearAmount,0)
--,BudgetType = BudY.BudgetType
--,BudgetStatus = BudY.BudgetStatus
,BudgetInternalVersion = BudH.InternalVersion
,BudgetVersion = BudH.Version
,BudgetTotal = BudH.TotalBudget
--Period information
,PeriodID = Per.idPeriod
,PeriodDate = Per.dPeriodDate
,Periodyear = PYear.cYearDescription + '  ' + CONVERT(char(10), PYear.dyearStartDate,126)
--Account information
,AccountName = EAcc.Name
,AccountType = AccT.cAccountTypeDescription
,ReportCategory = repcat.cDescription
--SDBIP and IDP information
,SdbipCode = SDBIP.Code
,SdbipName = SDBIP.Name
,SdbipActivity = SDBIP.Activity
,IDPCode = IDP.Code
,IDPCode2 = IDP.Code
,IDPName = IDP.Name
,IDPVersion= IDP.Version
,DepartmentCode = Dep.Code
,DepartmentName = Dep.Name
,DepartmentDescription = Dep.Description


--0
,Segment0Code   =  AS0.Code
,Segment0Desc   =  AS0.Description
,Segment0LongCode  =  AS0.AccountNumber
,Segment0ShortDesc  =  AS0.Description --It is the Same
,Segment0Parent0  =  SCOA0.ShortDesc0
,Segment0Parent1  =  SCOA0.ShortDesc1
,Segment0Parent2  =  SCOA0.ShortDesc2
,Segment0Parent3  =  SCOA0.ShortDesc3
--1
,Segment1Code  =  AS1.Code
,Segment1Desc  =  AS1.Description
,Segment1LongCode   =  AS1.AccountNumber
,Segment1ShortDesc  =  AS1.Description --It is the Same
,Segment1Parent0 =  SCOA1.ShortDesc0
,Segment1Parent1 =  SCOA1.ShortDesc1
,Segment1Parent2 =  SCOA1.ShortDesc2
,Segment1Parent3 =  SCOA1.ShortDesc3
--2
,Segment2Code  =  AS2.Code
,Segment2Desc  =  AS2.Description
,Segment2LongCode =  AS2.AccountNumber
,Segment2ShortDesc =  AS2.Description --It is the Same
,Segment2Parent0 =  SCOA2.ShortDesc0
,Segment2Parent1 =  SCOA2.ShortDesc1
,Segment2Parent2 =  SCOA2.ShortDesc2
,Segment2Parent3 =  SCOA2.ShortDesc3
--3
,Segment3Code  =  AS3.Code
,Segment3Desc  =  AS3.Description
,Segment3LongCode =  AS3.AccountNumber
,Segment3ShortDesc =  AS3.Description --It is the Same
,Segment3Parent0 =  SCOA3.ShortDesc0
,Segment3Parent1 =  SCOA3.ShortDesc1
,Segment3Parent2 =  SCOA3.ShortDesc2
,Segment3Parent3 =  SCOA3.ShortDesc3
--4
,Segment4Code  =  AS4.Code
,Segment4Desc  =  AS4.Description
,Segment4LongCode =  AS4.AccountNumber
,Segment4ShortDesc =  AS4.Description --It is the Same
,Segment4Parent0 =  SCOA4.ShortDesc0
,Segment4Parent1 =  SCOA4.ShortDesc1
,Segment4Parent2 =  SCOA4.ShortDesc2
,Segment4Parent3 =  SCOA4.ShortDesc3
--5
,Segment5Code  =  AS5.Code
,Segment5Desc  =  AS5.Description
,Segment5LongCode =  AS5.AccountNumber
,Segment5ShortDesc =  AS5.Description --It is the Same
,Segment5Parent0 =  SCOA5.ShortDesc0
,Segment5Parent1 =  SCOA5.ShortDesc1
,Segment5Parent2 =  SCOA5.ShortDesc2
,Segment5Parent3 =  SCOA5.ShortDesc3
--6
,Segment6Code  =  AS6.Code
,Segment6Desc  =  AS6.Description
,Segment6LongCode =  AS6.AccountNumber
,Segment6ShortDesc =  AS6.Description --It is the Same
,Segment6Parent0 =  SCOA6.ShortDesc0
,Segment6Parent1 =  SCOA6.ShortDesc1
,Segment6Parent2 =  SCOA6.ShortDesc2
,Segment6Parent3 =  SCOA6.ShortDesc3
--7
,Segment8Code  =  AS8.Code
,Segment8Desc  =  AS8.Description
,Segment8LongCode =  AS8.AccountNumber
,Segment8ShortDesc =  AS8.Description --It is the Same
,Segment8Parent0 =  SCOA8.ShortDesc0
,Segment8Parent1 =  SCOA8.ShortDesc1
,Segment8Parent2 =  SCOA8.ShortDesc2
,Segment8Parent3 =  SCOA8.ShortDesc3

,Segment9Code  =  AS9.Code
,Segment9Desc  =  AS9.Description
,Segment9LongCode =  AS9.AccountNumber
,Segment9ShortDesc =  AS9.Description --It is the Same
,Segment9Parent0 =  SCOA9.ShortDesc0
,Segment9Parent1 =  SCOA9.ShortDesc1
,Segment9Parent2 =  SCOA9.ShortDesc2
,Segment9Parent3 =  SCOA9.ShortDesc3


--Actuals information
,Budget = COALESCE(Mon.Amount,0)
,Actual = COALESCE(Bal.Actual,0)
,Variance = COALESCE(Mon.Amount,0) - COALESCE(Bal.Actual,0)
,VariancePercentage = 
 Case 
		When COALESCE(Mon.Amount,0) <> 0
   Then (COALESCE(Mon.Amount,0)- COALESCE(Bal.Actual,0))/ COALESCE(Mon.Amount,0)		
   Else 0
	 End  
	   
,Commitment = COALESCE(Commitment.Commitment,0)
,Available = COALESCE(Mon.Amount,0) - COALESCE(Bal.Actual,0) - COALESCE(Commitment.Commitment,0)
,VarianceTotal =  
 
  Case 
	 When COALESCE(Mon.Amount,0) <> 0
	Then 
  (COALESCE(Mon.Amount,0) - COALESCE(Bal.Actual,0) - COALESCE(Commitment.Commitment,0))/COALESCE(Mon.Amount,0) --Is used in Excel for flag
	Else 0
  End	
,AccountType =  AT.cAccountTypeDescription
,BudgetType = btype.Name
,BudgetStatus = BudgetStatus.Name 
from _as_DORDERA_BudgetLine BudL
CROSS APPLY _asf_TransposeMonths(BudL.ID) Mon
LEFT JOIN _etblPeriod Per on Per.idPeriod = Mon .PeriodId
LEFT JOIN _etblPeriodYear PYear on Per.iYearID = PYear.idYear
LEFT JOIN _as_DORDERA_AccountExtension EAcc on EAcc.ID = BudL.AccountExtensionID
LEFT JOIN Accounts Acc on Acc.Accountlink = EAcc.AccountID
LEFT JOIN _etblGLAccountTypes AccT on AccT.idGLAccountType = EAcc.AccountType
LEFT JOIN _etblGLReportCategory RepCat on RepCat.idReportCategory = EAcc.ReportCategory

LEFT JOIN (
   Select
	AccBal.iAccblncAccountID,
	AccBal.iAccBlncPeriodID,
	Case when AT.bIsDebit =1
	 Then
	  COALESCE(Cast(AccBal.fActualDebit as Decimal(22,5))-Cast(AccBal.fActualCredit as Decimal(22,5)),0)
	 Else
	  COALESCE(Cast(AccBal.fActualCredit as Decimal(22,5))-Cast(AccBal.fActualDebit as Decimal(22,5)),0)
	End as Actual
	from _etblAccBlnc AccBal
	LEFT JOIN Accounts Acc on Acc.Accountlink = AccBal.iAccblncAccountID
	LEFT JOIN _etblGLAccountTypes AT on AT.IdGLAccountType = Acc.iAccountType) bal on bal.iAccblncAccountID = Acc.Accountlink AND bal.iAccBlncPeriodID = Per.idPeriod 

LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
LEFT JOIN _as_DORDERA_Sdbip SDBIP on SDBIP.ID = BudH.SDBIPID
LEFT JOIN _as_DORDERA_Idp IDP on IDP.ID = SDBIP.IdpID
LEFT JOIN _as_DORDERA_Department Dep on Dep.ID = SDBIP.ResponsibleDepartmentId
LEFT JOIN _etblGLAccountTypes AT on AT.IdGLAccountType = EAcc.AccountType
LEFT JOIN _as_DORDERA_BudgetType btype on btype.ID = BudY.BudgetTypeId
LEFT JOIN 
 (SELECT 1 as ID,'Draft' as Name
  UNION
 SELECT 2 as ID,'Pending' as Name
  UNION
 SELECT 3 as ID,'Rejected' as Name
  UNION
 SELECT 4 as ID,'Approved' as Name) BudgetStatus on BudgetStatus.Id = BudY.Status

LEFT JOIN 
 (SELECT iLedgerAccountID as AccountLink
  ,per.Idperiod as PeriodID
  ,COALESCE(SUM(fQuantityLineTotExcl-fQtyProcessedLineTotExcl),0) Commitment
  FROM _btblInvoiceLines
  LEFT JOIN Invnum  ON iInvoiceID = AutoIndex
  LEFT JOIN _etblPeriod per on (Orderdate >= DATEADD(month, DATEDIFF(month, 0, Per.dPeriodDate), 0))  AND (Orderdate <= Per.dPeriodDate)
   WHERE 
  iModule =1 
  AND DocType =5 
  AND DocState  = 1
 GROUP BY iLedgerAccountID,per.Idperiod) Commitment on Commitment.AccountLink = Acc.Accountlink  AND Per.idPeriod = Commitment.PeriodID   

--Segment Joins
--Lordenix
LEFT JOIN _as_DORDERA_SegmentModel AS0 on AS0.ID = EAcc.SegmentModel0Id AND AS0.SegmentNumber =0
LEFT JOIN _as_DORDERA_SegmentModel AS1 on AS1.ID = EAcc.SegmentModel1ID AND AS1.SegmentNumber =1
LEFT JOIN _as_DORDERA_SegmentModel AS2 on AS2.ID = EAcc.SegmentModel2ID AND AS2.SegmentNumber =2
LEFT JOIN _as_DORDERA_SegmentModel AS3 on AS3.ID = EAcc.SegmentModel3Id AND AS3.SegmentNumber =3
LEFT JOIN _as_DORDERA_SegmentModel AS4 on AS4.ID = EAcc.SegmentModel4Id AND AS4.SegmentNumber =4
LEFT JOIN _as_DORDERA_SegmentModel AS5 on AS5.ID = EAcc.SegmentModel5ID AND AS5.SegmentNumber =5
LEFT JOIN _as_DORDERA_SegmentModel AS6 on AS6.ID = EAcc.SegmentModel6ID AND AS6.SegmentNumber =6
LEFT JOIN _as_DORDERA_SegmentModel AS7 on AS7.ID = EAcc.SegmentModel7ID AND AS7.SegmentNumber =7
LEFT JOIN _as_DORDERA_SegmentModel AS8 on AS8.ID = EAcc.SegmentModel8Id AND AS8.SegmentNumber =8
LEFT JOIN _as_DORDERA_SegmentModel AS9 on AS9.ID = EAcc.SegmentModel9Id AND AS9.SegmentNumber =9
--Sage
LEFT JOIN _etblGLSegment ES0 on ES0.idSegment = AS0.SegmentId AND ES0.iSegmentNo = 0
LEFT JOIN _etblGLSegment ES1 on ES1.idSegment = AS1.SegmentId AND ES1.iSegmentNo = 1
LEFT JOIN _etblGLSegment ES2 on ES2.idSegment = AS2.SegmentId AND ES2.iSegmentNo = 2
LEFT JOIN _etblGLSegment ES3 on ES3.idSegment = AS3.SegmentId AND ES3.iSegmentNo = 3
LEFT JOIN _etblGLSegment ES4 on ES4.idSegment = AS4.SegmentId AND ES4.iSegmentNo = 4
LEFT JOIN _etblGLSegment ES5 on ES5.idSegment = AS5.SegmentId AND ES5.iSegmentNo = 5
LEFT JOIN _etblGLSegment ES6 on ES6.idSegment = AS6.SegmentId AND ES6.iSegmentNo = 6
LEFT JOIN _etblGLSegment ES7 on ES7.idSegment = AS7.SegmentId AND ES7.iSegmentNo = 7
LEFT JOIN _etblGLSegment ES8 on ES8.idSegment = AS8.SegmentId AND ES8.iSegmentNo = 8
LEFT JOIN _etblGLSegment ES9 on ES9.idSegment = AS9.SegmentId AND ES9.iSegmentNo = 9
--Scoa
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA0 on SCOA0.SCOAId = AS0.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA1 on SCOA1.SCOAId = AS1.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA2 on SCOA2.SCOAId = AS2.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA3 on SCOA3.SCOAId = AS3.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA4 on SCOA4.SCOAId = AS4.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA5 on SCOA5.SCOAId = AS5.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA6 on SCOA6.SCOAId = AS6.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA7 on SCOA7.SCOAId = AS7.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA8 on SCOA8.SCOAId = AS8.NodeGuid
LEFT JOIN  [SCOA].[dbo].[SCOA_V6_1] SCOA9 on SCOA9.SCOAId = AS9.NodeGuid


",
                            QueryDescription = "BVA Segments"
                        }
                    }
                };

                // The second query, bvaSegments, signs Actual by account type: debit-type accounts
                // (bIsDebit = 1) use debit minus credit and others use credit minus debit, so
                // debit 300 and credit 50 give 250 or -250. Commitment sums unprocessed line
                // totals per ledger account and period for invoice lines matching fixed module,
                // type and state codes. A line counts toward a period when its order date lies
                // between the first day of that period's month and the period date. With budget
                // 1000, actual 250 and commitment 100, Available is 650, VariancePercentage is
                // 0.75 and VarianceTotal is 0.65; both ratios give 0 when the budget is 0, which
                // avoids a division by zero.
                return model;
            }
        }
        /// <summary>
        /// Names SCOA, the database that the bvaSegments query reads by three-part name to fetch
        /// four parent descriptions per segment. Each of the ten segment slots joins the account
        /// extension's segment model only when its SegmentNumber matches the slot, so a mismatched
        /// slot comes back as nulls rather than removing the row.
        /// </summary>
        public IEnumerable<string> AdditionalDatabaseNameAccess => new[] {"SCOA"};
    }
}
