/*
 * Supplies one MEF-exported update script that rewrites and seeds dashboard widget queries for the
 * budget module; every property returns a constant, and all the work is the T-SQL in
 * UpdateScriptQuery. The script writes a new stored query and default ParametersSerialized into
 * existing _as_DSHM_QueryDatasource rows, keyed by WidgetId. It also inserts three widgets, each
 * as a _as_DSHM_DashboardWidget row paired with a datasource row of the same WidgetId. Every
 * stored query filters on @class. In the queries that count achieved KPIs, a KPI counts as
 * achieved when none of its actuals has Achieved = 0, so a KPI with no actuals counts as well.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace BudgetModule.MEF.UpdateScripts.Version_53.Scripts
{
    /// <summary>
    /// MEF exports the class under the IUpdateScripts contract. The UpdateDatabaseType metadata set
    /// to BudgetModule lets an importer that reads export metadata pick this script for the budget
    /// module database without creating it first.
    /// </summary>
    [Export(typeof(IUpdateScripts))]
    [ExportMetadata("UpdateDatabaseType", BudgetModuleApi.UpdateDatabaseType.BudgetModule)]
    public class UpdateDashboardWidgets : Lordenix.Helpers.Update.Interfaces.IUpdateScripts, IBatchScript
    {
        /// <summary>
        /// Constant 1, exposed as this script's run order; every read yields the same value.
        /// </summary>
        public int UpdateScriptRunOrder => 1;

        /// <summary>
        /// Readable label for the script; a constant that has no effect on the SQL it runs.
        /// </summary>
        public string UpdateScriptName => "Update dashboard widgets";

        public string UpdateScriptQuery => @"
			UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT
	ID,
	Code,
	Name,
	COALESCE(Budget, 0) AS Budget,
	COALESCE(Cost, 0) AS Actual
	FROM _as_DORDERA_Kpa kpa
	LEFT JOIN(
		SELECT
		so.kpaId,
		SUM(a.ActualBudget) AS Budget,
		SUM(a.ActualCost) AS Cost
		FROM _as_DORDERA_KpiActual a
		LEFT JOIN _as_DORDERA_PmsPeriod p
			ON a.PmsPeriodId = p.ID
		LEFT JOIN _as_DORDERA_Kpi k
			ON a.KpiId = k.ID
		LEFT JOIN _as_DORDERA_KpiHeader h
			ON k.KpiHeaderId = h.ID
		LEFT JOIN _as_DORDERA_Sdbip s
			ON h.SdbipId = s.id
		LEFT JOIN _as_DORDERA_StrategicObjective so
			ON s.StrategicObjectiveId = so.id
		WHERE p.YearId = @year
		AND h.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
			THEN h.KpiClassificationId
			ELSE @class
			END
		AND so.KpaId IS NOT NULL
		GROUP BY so.KpaId  ) budget
	ON kpa.id = budget.KpaId',
	ParametersSerialized = '{ ""@year"": 4 , ""@class"": 0}'
WHERE WidgetId = 'D493054C-7D94-4995-80BF-5C10A58946C1'

GO

-- =============
-- INSERT KPA Select		   
-- =============
IF NOT EXISTS (SELECT * FROM _as_DSHM_DashboardWidget WHERE WidgetId = '0cb6cddd-93c4-4080-9a65-33a47936b319') 
BEGIN
INSERT INTO[dbo].[_as_DSHM_DashboardWidget]
		([CreationDate]
		,[LastUpdateDate]
		,[Type]
		,[Name]
		,[Title]
		,[WidgetId]
		,[UserId]
		,[Settings]
		,[UseDatasource])
	VALUES
		(GETDATE()
		,GETDATE()
		,4
        ,'KPA'
        ,'KPA'
        ,'0cb6cddd-93c4-4080-9a65-33a47936b319'
        ,1
        ,'{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"": """" }'
        ,1)
END

IF NOT EXISTS (SELECT * FROM _as_DSHM_QueryDatasource WHERE WidgetId = '0cb6cddd-93c4-4080-9a65-33a47936b319') 
BEGIN
INSERT INTO[dbo].[_as_DSHM_QueryDatasource]
		([CreationDate]
		,[LastUpdateDate]
		,[DbLogin]
		,[WidgetId]
		,[QueryTableName]
		,[Query]
		,[QueryDescription]
		,[ParametersSerialized])
	VALUES
		(GETDATE()
		, GETDATE()
		,1
        ,'0cb6cddd-93c4-4080-9a65-33a47936b319'
        ,'KPASelect'
        ,'SELECT id as [value], code As [name], ''@kpa'' as [key] FROM _as_DORDERA_Kpa'
        ,'Gets al KPAs'
        ,'{ ""@kpa"": 1}')
END

GO

-- =============
-- INSERT KPI on KPA		   
-- =============
IF NOT EXISTS (SELECT * FROM _as_DSHM_DashboardWidget WHERE WidgetId = '6727d60c-126a-4fc0-96cc-33f6bf5e33da') 
BEGIN
INSERT INTO[dbo].[_as_DSHM_DashboardWidget]
		([CreationDate]
		  ,[LastUpdateDate]
		  ,[Type]
		  ,[Name]
		  ,[Title]
		  ,[WidgetId]
		  ,[UserId]
		  ,[Settings]
		  ,[UseDatasource])
	VALUES
		  (GETDATE()

		  , GETDATE()

		  ,3
           ,'KPI - Budget vs actual'
           ,'KPI - Budget vs actual'
           ,'6727d60c-126a-4fc0-96cc-33f6bf5e33da'
           ,1
           ,'{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{  ""series"": [{      ""name"": ""Budget"",   ""type"": ""bar"",   ""argumentField"": ""kpiId"",   ""valueField"": ""budget""  },{      ""name"": ""Actual"",   ""type"": ""bar"",   ""argumentField"": ""kpiId"",   ""valueField"": ""actual""      }]  } }'
           ,1)
END

IF NOT EXISTS (SELECT * FROM _as_DSHM_QueryDatasource WHERE WidgetId = '6727d60c-126a-4fc0-96cc-33f6bf5e33da') 
BEGIN
INSERT INTO[dbo].[_as_DSHM_QueryDatasource]
		([CreationDate]
		,[LastUpdateDate]
		,[DbLogin]
		,[WidgetId]
		,[QueryTableName]
		,[Query]
		,[QueryDescription]
		,[ParametersSerialized])
	VALUES
		(GETDATE()
		, GETDATE()
		,1
        ,'6727d60c-126a-4fc0-96cc-33f6bf5e33da'
        ,'GetKPIActualsBudgets'
        ,'SELECT 
   TOP 8
   k.ID as KpiId,
   h.Name,
   h.Description,
   COALESCE(b.Budget, 0) AS Budget,
   COALESCE(b.Cost, 0) AS Actual
FROM _as_DORDERA_Kpi k
LEFT JOIN _as_DORDERA_KpiHeader h
	ON k.KpiHeaderId = h.ID
LEFT JOIN _as_DORDERA_Sdbip s
	ON h.SdbipId = s.id
LEFT JOIN _as_DORDERA_StrategicObjective so
	ON s.StrategicObjectiveId = so.id
LEFT JOIN
	(SELECT SUM(a.ActualBudget) as Budget, SUM(a.ActualCost) as Cost, a.KpiId FROM _as_DORDERA_KpiActual a
		LEFT JOIN _as_DORDERA_PmsPeriod p
			ON a.PmsPeriodId = p.ID
		GROUP BY a.KpiId, p.YearId
		HAVING p.YearId = @year) b
	ON b.KpiId = k.ID
WHERE so.KpaId = @kpa
AND h.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN h.KpiClassificationId
	ELSE @class
	END'
        ,'Get all KPI with actuals/budgets for a KPA'
        ,'{ ""@year"": 2, ""@kpa"": 1, ""@class"": 0 }')
END

GO

-- =============
-- INSERT KPI classification select		   
-- =============
IF NOT EXISTS (SELECT * FROM _as_DSHM_DashboardWidget WHERE WidgetId = '80e80889-99fe-4f69-8953-8170165d558f') 
BEGIN
INSERT INTO[dbo].[_as_DSHM_DashboardWidget]
		([CreationDate]
		,[LastUpdateDate]
		,[Type]
		,[Name]
		,[Title]
		,[WidgetId]
		,[UserId]
		,[Settings]
		,[UseDatasource])
	VALUES
		(GETDATE()
		, GETDATE()
		,4
        ,'KPI classification'
        ,'KPI classification'
        ,'80e80889-99fe-4f69-8953-8170165d558f'
        ,1
        ,'{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":""""}'
        ,1)
END

IF NOT EXISTS (SELECT * FROM _as_DSHM_QueryDatasource WHERE WidgetId = '80e80889-99fe-4f69-8953-8170165d558f') 
BEGIN
INSERT INTO[dbo].[_as_DSHM_QueryDatasource]
		([CreationDate]
		,[LastUpdateDate]
		,[DbLogin]
		,[WidgetId]
		,[QueryTableName]
		,[Query]
		,[QueryDescription]
		,[ParametersSerialized])
	VALUES
		(GETDATE()
		, GETDATE()
		,1
        ,'80e80889-99fe-4f69-8953-8170165d558f'
        ,'ClassificationSelect'
        ,'SELECT id as [value], code As [name], ''@class'' as [key] FROM _as_DORDERA_KpiClassification'
        ,'Gets al KPAs'
        ,'{ ""@class"": 0 }')
END

-- =============
-- Update GetKpaAchievedActuals query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT
Kpa.ID AS Kpa
, Kpa.Code AS ''Kpa Code''    
, Kpa.Name AS ''Kpa Name''    
, COUNT(*) AS ''Total actuals''
, SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS ''Actual achieved''   
FROM _as_DORDERA_Kpa Kpa
LEFT JOIN _as_DORDERA_Sdbip Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
LEFT JOIN _as_DORDERA_KpiHeader Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual Actual ON Actual.KpiId = Kpi.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Kpa.ID, Kpa.Code, Kpa.Name',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '10A9EF11-75C9-4473-8FFC-FE8C4E7196DC'

-- =============
--Update GetKpaAchievedActuals query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT
Kpa.ID AS Kpa
, Kpa.Code AS ''Kpa Code''    
, Kpa.Name AS ''Kpa Name''    
, COUNT(*) AS ''Total actuals''
, SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS ''Actual achieved''   
FROM _as_DORDERA_Kpa Kpa
LEFT JOIN _as_DORDERA_Sdbip Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
LEFT JOIN _as_DORDERA_KpiHeader Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual Actual ON Actual.KpiId = Kpi.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Kpa.ID, Kpa.Code, Kpa.Name',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '10A9EF11-75C9-4473-8FFC-FE8C4E7196DC'

-- =============
--Update GetKpaAchievedKpi query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT Kpa.ID AS KPA
, Kpa.Code AS ''Kpa Code''  
, Kpa.Name AS ''Kpa Name''   
, COUNT(*) AS ''Total Kpi''
, COALESCE(AchievedKpi.[KPI achieved], 0) AS ''Kpi achieved''  
FROM _as_DORDERA_Kpa Kpa
LEFT JOIN _as_DORDERA_Sdbip Sdbip
ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
LEFT JOIN _as_DORDERA_KpiHeader Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN(SELECT Sdbip.ResponsibleDepartmentId
, COUNT(Kpi.ID) AS ''KPI achieved''   FROM _as_DORDERA_Kpi Kpi
LEFT JOIN _as_DORDERA_KpiHeader Header ON Header.ID = Kpi.KpiHeaderId
LEFT JOIN _as_DORDERA_Sdbip Sdbip ON Header.SdbipId = Sdbip.ID
WHERE NOT EXISTS (
SELECT 1    FROM _as_DORDERA_KpiActual Actual
WHERE Kpi.ID = Actual.KpiId    AND Actual.Achieved = 0)
AND Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN Header.KpiClassificationId
	ELSE @class
	END
GROUP BY Sdbip.ResponsibleDepartmentId  ) AchievedKpi ON AchievedKpi.ResponsibleDepartmentId = Kpa.DepartmentId
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Kpa.ID, Kpa.Code,
Kpa.Name, AchievedKpi.[KPI achieved]',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '8E307822-AB94-4D3B-94FF-3985E45D2BA4'

-- =============
--Update  GetDepartmentAchievedKpi query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT Department.ID AS Department
, Department.Code AS ''Department Code''    
, Department.Name AS ''Department Name''
, COUNT(*) AS ''Total actuals''    
, SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS ''Actuals achieved''   
FROM _as_DORDERA_Department Department
LEFT JOIN _as_DORDERA_Sdbip  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi  Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual  Actual ON Actual.KpiId = Kpi.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Department.ID, Department.Code, Department.Name',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '8EA4011C-E9BA-4593-85CD-32BAB1CB7B1E'

-- =============
--Update   GetDepartmentAchievedKpi query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT Department.ID AS Department
, Department.Code AS ''Department Code''  
, Department.Name AS ''Department Name'' 
, COUNT(*) AS ''Total Kpi''   
, COALESCE(AchievedKpi.[KPI achieved], 0) AS ''Kpi achieved''  
FROM _as_DORDERA_Department  Department
LEFT JOIN _as_DORDERA_Sdbip  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN(
SELECT Sdbip.ResponsibleDepartmentId
, COUNT(Kpi.ID) AS ''KPI achieved''   
FROM _as_DORDERA_Kpi Kpi
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.ID = Kpi.KpiHeaderId
LEFT JOIN  _as_DORDERA_Sdbip Sdbip ON Header.SdbipId = Sdbip.ID
WHERE NOT EXISTS (SELECT 1    FROM _as_DORDERA_KpiActual  Actual WHERE Kpi.ID = Actual.KpiId    AND Actual.Achieved = 0)
AND Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN Header.KpiClassificationId
	ELSE @class
	END
GROUP BY Sdbip.ResponsibleDepartmentId  ) AchievedKpi ON AchievedKpi.ResponsibleDepartmentId = Department.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Department.ID, Department.Code, Department.Name, AchievedKpi.[KPI achieved]',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '1591198A-DAD7-43A0-AF95-37146E39532A'

-- =============
--Update   GetKpaAverageRating query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT Kpa.ID AS Kpa
, Kpa.Code AS ''Kpa Code''    
, Kpa.Name AS ''Kpa Name''   
, COALESCE(SUM(Rating.Rating* Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) 
AS ''Kpa Rating''   FROM _as_DORDERA_Kpa Kpa
LEFT JOIN _as_DORDERA_Sdbip  Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual  Actual ON Kpi.ID = Actual.KpiId
LEFT JOIN _as_DORDERA_KpiRating  Rating ON Rating.KpiActualId = Actual.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Kpa.ID, Kpa.Code, Kpa.Name',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0}'
WHERE WidgetId = 'C32BEF1D-2AEA-4448-8205-B28A45EBA886'

-- =============
--Update GetDepartmentAverageRating query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = 'SELECT Department.ID AS Department    
, Department.Code AS ''Department Code''    
, Department.Name AS ''Department Name''    
, COALESCE(SUM(Rating.Rating* Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) AS ''Department Rating''   
FROM _as_DORDERA_Department  Department LEFT JOIN _as_DORDERA_Sdbip  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual  Actual ON Kpi.ID = Actual.KpiId
LEFT JOIN _as_DORDERA_KpiRating  Rating ON Rating.KpiActualId = Actual.ID
WHERE Kpi.YearId = @year   
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Department.ID
, Department.Code
, Department.Name',
ParametersSerialized = '{ ""@year"": 4, ""@class"": 0 }'
WHERE WidgetId = '891F303E-70B0-40BC-8F09-AF4AEC885492'

-- =============
--Update GetRatingPerCompetencyForEmployee query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT Department.ID AS Department
, Department.Code AS ''Department Code''    
, Department.Name AS ''Department Name''    
, COALESCE(SUM(Rating.Rating* Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) AS ''Department Rating''   
FROM _as_DORDERA_Department  Department LEFT JOIN _as_DORDERA_Sdbip  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual  Actual ON Kpi.ID = Actual.KpiId
LEFT JOIN _as_DORDERA_KpiRating  Rating ON Rating.KpiActualId = Actual.ID
WHERE Kpi.YearId = (SELECT YearId FROM _as_DORDERA_PmsPeriod WHERE ID = @period)   
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Department.ID
, Department.Code
, Department.Name',
ParametersSerialized = '{""@userId"": 4,""@period"": 19, ""@class"": 0}'
WHERE WidgetId = '93403537-D865-43D6-9F1F-60A6BFAD93E2'

-- =============
--Update GetRatingPerKPIForEmployee query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = '
SELECT PeriodYear.cYearDescription AS Year
, Period.Name AS Period
, E.FirstName
, E.LastName
, KPA.Name AS KPA
, Header.Name AS KPI
, KPI.Weight AS Weight
, Rating.Rating AS Rating
FROM _as_DORDERA_Employee E
LEFT JOIN _as_DORDERA_Department D ON E.EmployeeUserId = D.ResponsiblePersonId
LEFT JOIN _as_DORDERA_Sdbip SB ON SB.ResponsibleDepartmentId = D.ID
LEFT JOIN _as_DORDERA_StrategicObjective SO ON SB.StrategicObjectiveId = SO.ID
LEFT JOIN _as_DORDERA_Kpa KPA ON SO.KpaId = KPA.ID
LEFT JOIN _as_DORDERA_KpiHeader Header ON Header.SdbipId = SB.ID
LEFT JOIN _as_DORDERA_Kpi KPI ON KPI.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual Actual ON Actual.KpiId = KPI.ID
LEFT JOIN _as_DORDERA_KpiRating Rating ON Rating.KpiActualId = Actual.ID
LEFT JOIN _as_DORDERA_PmsPeriod Period ON Period.ID = Actual.PmsPeriodId
LEFT JOIN _etblPeriodYear PeriodYear ON PeriodYear.idYear = Kpi.YearId
 WHERE
 Rating.IsOwnRating = 0
 AND Period.ID = @period
 AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
 AND E.EmployeeUserId = @userId
 ORDER BY PeriodYear.cYearDescription,
 Period.Name, E.LastName, E.FirstName, KPA.ID, KPA.Name, KPI.ID, Header.Name, KPI.Weight, Rating.Rating',
ParametersSerialized = '{""@userId"": 4,""@period"": 19, ""@class"": 0}'
WHERE WidgetId = 'DD7C2F15-3F98-4332-AF12-337BF7A5B79D'

-- =============
--Update GetPercentageActualsAchieved query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = 'SELECT COUNT(*) AS ''endValue''          
, SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS ''value''      
FROM _as_DORDERA_Kpa Kpa
LEFT JOIN _as_DORDERA_Sdbip Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
LEFT JOIN _as_DORDERA_KpiHeader Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual Actual ON Actual.KpiId = Kpi.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Kpa.ID, Kpa.Code, Kpa.Name',
ParametersSerialized = '{""@year"": 4, ""@class"": 0 }'
WHERE WidgetId = 'DFA9B7B2-4CB8-420A-A0D5-FC0075C9934F'

-- =============
--Update GetPercentageKpiAchieved query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = 'SELECT Y.idYear AS YearId , 
COALESCE(Total.endValue, 0) AS ''endValue'', 
COALESCE(Achieved.value, 0) AS ''value''  
FROM _etblPeriodYear Y
LEFT JOIN(
SELECT Kpi.YearId, h.Id as headerId, COALESCE(COUNT(*), 0) AS ''endValue''          
FROM _as_DORDERA_Kpi Kpi
LEFT JOIN _as_DORDERA_KpiHeader h
ON kpi.KpiHeaderId = h.Id
GROUP BY Kpi.YearId, h.Id  ) Total ON Y.idYear = Total.YearId LEFT JOIN(
SELECT Kpi.YearId, COUNT(*) AS ''value''           
FROM _as_DORDERA_Kpi Kpi
WHERE NOT EXISTS (
SELECT 1              
FROM _as_DORDERA_KpiActual Actual
WHERE Kpi.ID = Actual.KpiId
AND Actual.Achieved = 0)
GROUP BY Kpi.YearId  ) 
Achieved ON Total.YearId = Achieved.YearId
WHERE Y.idYear = @year
AND headerId IN (SELECT hc.ID FROM _as_DORDERA_KpiHeader hc
	WHERE hc.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN hc.KpiClassificationId
	ELSE @class
	END) ',
ParametersSerialized = '{""@year"": 4, ""@class"": 0 }'
WHERE WidgetId = '46BA27D7-AD2E-46E8-8A04-8A27A99F35A2'

-- =============
--Update OverallKpiRating query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = 'SELECT ROUND(SUM(K.Weight * R.Rating) / SUM(CASE WHEN R.Rating IS NOT NULL THEN K.Weight ELSE 0 END),1) AS Rating  
FROM _as_DORDERA_KpiRating R
LEFT JOIN _as_DORDERA_KpiActual A ON R.KpiActualId = A.ID
LEFT JOIN _as_DORDERA_Kpi K ON K.ID = A.KpiId
LEFT JOIN _as_DORDERA_KpiHeader H ON K.KpiHeaderId = H.ID
LEFT JOIN _as_DORDERA_PmsPeriod P ON A.PmsPeriodId = P.ID
WHERE P.YearId = @year
AND h.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN h.KpiClassificationId
	ELSE @class
	END ',
ParametersSerialized = '{""@year"": 4, ""@class"": 0}'
WHERE WidgetId = 'E4F037FA-00E1-44A2-922D-918265E22E8C'

-- =============
--Update KpiHeader query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = ' Select d.Code, 
 d.Description,
 d.Name,
 Count(*) as KpiCount
 from   _as_DORDERA_KpiHeader K
 LEFT JOIN _as_DORDERA_Department D on k.DepartmentId = d.ID
 WHERE K.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL   THEN K.KpiClassificationId ELSE @class END
 GROUP BY d.Code, d.Name, d.Description',
ParametersSerialized = '{ ""@class"": 0 }'
WHERE WidgetId = '5D79CAC3-EA26-4EFC-B03C-D695B8FF2C7D'

-- =============
--Update KpiHeader query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = 'SELECT p.ID, p.Name,   
(SELECT COUNT(*)  From _as_DORDERA_KpiActual a
LEFT JOIN _as_DORDERA_Kpi k ON a.KpiId = K.ID
LEFT JOIN _as_DORDERA_KpiHeader h ON K.KpiHeaderId = h.ID
where a.PmsPeriodId = p.ID
AND h.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN h.KpiClassificationId
	ELSE @class
	END  and
COALESCE(a.Achieved, 0) <> 0) as Nmbr
FROM _as_DORDERA_PmsPeriod P WHERE  p.YearId = @year',
ParametersSerialized = '{""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '957B6B06-25DB-4565-81F5-4EACC18F6471'

-- =============
--Update GetDepartmentAverageRating query
-- =============
UPDATE _as_DSHM_QueryDatasource
SET Query = 'SELECT Department.ID AS ID    
, Department.Code AS Code
, Department.Name AS ''Department Name''   
, COALESCE(SUM(Rating.Rating* Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) AS Rating
FROM _as_DORDERA_Department  Department LEFT JOIN _as_DORDERA_Sdbip  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
LEFT JOIN _as_DORDERA_KpiHeader  Header ON Header.SdbipId = Sdbip.ID LEFT JOIN _as_DORDERA_Kpi Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN _as_DORDERA_KpiActual  Actual ON Kpi.ID = Actual.KpiId LEFT JOIN _as_DORDERA_KpiRating  Rating ON Rating.KpiActualId = Actual.ID
WHERE Kpi.YearId = @year
AND Header.KpiClassificationId = CASE WHEN @class = 0 OR @class IS NULL
	THEN header.KpiClassificationId
	ELSE @class
	END
GROUP BY Department.ID
, Department.Code
, Department.Name',
ParametersSerialized = '{""@year"": 4, ""@class"": 0}'
WHERE WidgetId = '121C7A8F-3338-44D7-BBFE-CE03B2162635'";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        /// <summary>
        /// Marks the script as a batch script, matching the IBatchScript interface. The query text
        /// contains GO lines, which SQL Server tooling treats as batch separators and the server
        /// itself does not accept as T-SQL, so the text has to be run one batch at a time.
        /// </summary>
        public bool IsBatchScript => true;
    }
}
