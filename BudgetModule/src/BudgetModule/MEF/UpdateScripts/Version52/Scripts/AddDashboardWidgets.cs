/*
 * Adds three chart widgets to the dashboard, each paired with a SQL datasource. The widgets are
 * added while the update query is being built, not by the query itself. The UpdateScriptQuery
 * getter fetches a core and passes it to a Dashboard and to the models whose TableName values are
 * spliced into each datasource's SQL. It registers the widget and datasource pairs, then returns a
 * statement with no effect. In each widget's JSON, the series argumentField and valueField are the
 * camel-cased column aliases of its query, so Name and Nmbr become name and nmbr.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using Hangfire;
using Hangfire.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version52.Scripts
{
    public class AddDashboardWidgets : IUpdateScripts, IBatchScript
    {
        public bool IsBatchScript => true;
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Add new dashboard widgets";

        public string UpdateScriptQuery
        {
            // Each time this getter is evaluated it calls AddWidgetAndDatasource three times
            // before it returns, so reading the property is what does the update.
            get
            {
                // The core fetched here is shared by the Dashboard and by every model used for a
                // table name. The first datasource counts, for each PmsPeriod in @year, the
                // KpiActual rows whose Achieved is nonzero, and COALESCE treats NULL as 0: actuals
                // of 1, 0 and NULL in one period give Nmbr 1.
                var core = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke();
                // The second datasource counts KpiHeader rows per department, and its LEFT JOIN
                // puts headers with no matching department into one group with a NULL code. The
                // third divides the weighted rating sum by the weight of rated KPIs only: ratings
                // 3 (weight 2) and 5 (weight 1) plus an unrated KPI of weight 4 give (6 + 5) / 3.
                // Because its WHERE filters on Kpi.YearId, only departments with a KPI in @year
                // appear.
                var dashboard = new Dashboard(core);

                // 1. Achieved KPIs per period 
                dashboard.AddWidgetAndDatasource(
                    new Dashboard.WidgetModel(3, "Achieved KPIs per period", "Achieved KPIs per period",
                        new Guid("957b6b06-25db-4565-81f5-4eacc18f6471"), 1,
                        @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
					""allowDecimals"": false,
					""series"": [{
									""name"": ""Achieved KPIs"",
					 ""type"": ""line"",
					 ""argumentField"": ""name"",
					 ""valueField"": ""nmbr""
					}]
					}
				}", true),
                    new Dashboard.DatasourceModel(1, "KpiHeader",
                        @"SELECT p.ID, p.Name,
	(SELECT COUNT(*)  From " + new KpiActual(core).TableName + @" a where a.PmsPeriodId = p.ID and  COALESCE(a.Achieved,0) <> 0) as Nmbr
FROM " + new PmsPeriod(core).TableName + @" P
WHERE  p.YearId = @year", "Get the achieved KPIs per period", "{\"@year\": 2}"));

                // 2. KPIs per department 
                dashboard.AddWidgetAndDatasource(
                    new Dashboard.WidgetModel(7, "KPIs per department", "KPIs per department",
                        new Guid("5D79CAC3-EA26-4EFC-B03C-D695B8FF2C7D"),
                        1,
                        @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
						""series"": [{
										""name"": ""KPIs"",
						 ""type"": ""bar"",
						 ""argumentField"": ""code"",
						 ""valueField"": ""kpiCount""
						}]
						}
					}", true),
                    new Dashboard.DatasourceModel(1, "KpiHeader",
                        @"Select d.Code, d.Description, d.Name, Count(*) as KpiCount from 
					" + new KpiHeader(core).TableName + @" K 
					LEFT JOIN " + new Department(core).TableName + @" D on k.DepartmentId = d.ID
						GROUP BY d.code, d.description, d.Name","Gets the number of KPIs per department","{}"));

                // 3. Average rating per department 
                dashboard.AddWidgetAndDatasource(
                    new Dashboard.WidgetModel(7, "Average rating per department", "Average rating per department",
                        new Guid("121C7A8F-3338-44D7-BBFE-CE03B2162635"),
                        1,
                        @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
						""series"": [{
							""name"": ""KPIs"",
							 ""type"": ""line"",
							 ""argumentField"": ""code"",
							 ""valueField"": ""rating""
						}]
						}
					}", true),
                    new Dashboard.DatasourceModel(1, "GetDepartmentAverageRating",
                        @"SELECT Department.ID AS ID
						,Department.Code AS Code
						,Department.Name AS 'Department Name'
						,COALESCE(SUM(Rating.Rating * Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) AS Rating
					FROM  " + new Department(core).TableName + @"  Department
					LEFT JOIN  " + new Sdbip(core).TableName + @"  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
					LEFT JOIN  " + new KpiHeader(core).TableName + @"  Header ON Header.SdbipId = Sdbip.ID
					LEFT JOIN  " + new Kpi(core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
					LEFT JOIN  " + new KpiActual(core).TableName + @" Actual ON Kpi.ID = Actual.KpiId
					LEFT JOIN  " + new KpiRating(core).TableName + @" Rating ON Rating.KpiActualId = Actual.ID
					WHERE Kpi.YearId = @year
					GROUP BY Department.ID
						, Department.Code
						, Department.Name", "Gets the average rating per department", "{\"@year\": 2}"));

                // Returns a statement that changes no data; the widgets were already added above,
                // not by this SQL.
                return @"SELECT 0";
            }
        }

        /// <summary>
        /// Empty because the returned statement uses no parameters.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };
    }
}
