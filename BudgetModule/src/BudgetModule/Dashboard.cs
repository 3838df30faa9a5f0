/*
 * Seeds a SQL Server dashboard store. It creates three tables if they are missing, brings older
 * column layouts up to date, inserts a default dashboard row, and then registers a fixed set of
 * widgets, most of them paired with a SQL datasource. AddWidgets is the entry point and runs these
 * steps in that order, because the migration and every insert need the tables to exist. Each
 * WidgetModel carries a fixed WidgetId and JSON display settings. Its DatasourceModel carries
 * query text, which embeds table names read from model classes built with the shared LordenixCore,
 * plus a JSON map of parameter values. Each insert is skipped when a row with the same WidgetId
 * already exists, so seeding can run on every start and only adds what is missing.
 */
using Lordenix;
using Lordenix.Data.Databases;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule {
    /// <summary>
    /// Holds the SQL text for the dashboard tables and the seeding steps that use it. Every
    /// database call goes through Core.Database.
    /// </summary>
    public class Dashboard {
        /// <summary>
        /// Used for every query here. It is also passed to each model instance that AddWidgets
        /// constructs only to read its TableName.
        /// </summary>
        public readonly LordenixCore Core;

        /// <summary>
        /// Must name the same table that createDashboardWidgetTableQuery, insertWidgetQuery and
        /// updateOldDataStructureQuery spell out literally. CheckCreateTable and
        /// CheckWidgetDataExists go through this property, so renaming it alone makes the existence
        /// checks look at a different table than the inserts write to.
        /// </summary>
        public string DashboardWidgetTable {
            get {
                return "_as_DSHM_DashboardWidget";
            }
        }

        /// <summary>
        /// Same rule as DashboardWidgetTable: createQueryDatasourceTableQuery,
        /// insertDatasourceQuery and the migration script repeat this name as a literal.
        /// </summary>
        public string QueryDatasourceTable {
            get {
                return "_as_DSHM_QueryDatasource";
            }
        }

        /// <summary>
        /// Read by CheckCreateTables and CheckDefaultDashboardExists. The create query and
        /// insertDefaultDashboardQuery spell the name out themselves, so all three must change
        /// together.
        /// </summary>
        public string DashboardSettingsTable {
            get {
                return "_as_DSHM_DashboardSettings";
            }
        }

        /// <summary>
        /// Executed only when CheckCreateTable finds the table missing, so edits here never reach
        /// an existing table. ID is an identity key. WidgetId is uniqueidentifier, the type
        /// updateOldDataStructureQuery also enforces on older tables. OnDashSettings is not written
        /// by insertWidgetQuery, so seeded rows leave it NULL.
        /// </summary>
        public string createDashboardWidgetTableQuery {
            get {
                return @"CREATE TABLE [dbo].[_as_DSHM_DashboardWidget](
	[ID][bigint] IDENTITY(1, 1) NOT NULL,
	[CreationDate][datetime] NULL,
	[LastUpdateDate][datetime] NULL,
	[Type][int] NULL,
	[Name][varchar](max) NULL,
	[Title][varchar](max) NULL,
	[WidgetId][uniqueidentifier] NULL,
	[UserId][bigint] NULL,
	[Settings][varchar](max) NULL,
	[OnDashSettings][varchar](max) NULL,
PRIMARY KEY CLUSTERED 
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
            }
        }

        /// <summary>
        /// A datasource row is tied to its widget only through the WidgetId value; no foreign key
        /// is declared. The link therefore depends on AddWidgetAndDatasource copying the widget's
        /// id onto the datasource before inserting.
        /// </summary>
        public string createQueryDatasourceTableQuery {
            get {
                return @"CREATE TABLE [dbo].[_as_DSHM_QueryDatasource](
	[ID] [bigint] IDENTITY(1,1) NOT NULL,
	[CreationDate] [datetime] NULL,
	[LastUpdateDate] [datetime] NULL,
	[DbLogin] [bigint] NULL,
	[WidgetId] [uniqueidentifier] NULL,
	[QueryTableName] [varchar](max) NULL,
	[Query] [varchar](max) NULL,
	[QueryDescription] [varchar](max) NULL,
	[ParametersSerialized] [varchar](max) NULL,
PRIMARY KEY CLUSTERED 
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
            }
        }

        /// <summary>
        /// Stores dashboards keyed by DashboardID and UserID, with their layout as text in
        /// Settings. insertDefaultDashboardQuery writes the single row that
        /// CheckDefaultDashboardExists looks for.
        /// </summary>
        public string createDashboardSettingsTableQuery {
            get {
                return @"CREATE TABLE [dbo].[_as_DSHM_DashboardSettings](
	[ID] [bigint] IDENTITY(1,1) NOT NULL,
	[CreationDate] [datetime] NULL,
	[LastUpdateDate] [datetime] NULL,
	[DashboardID] [uniqueidentifier] NULL,
	[UserID] [bigint] NULL,
	[Settings] [varchar](max) NULL,
PRIMARY KEY CLUSTERED 
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
            }
        }

        /// <summary>
        /// Both timestamps come from the server clock at insert time. The six @-parameters are
        /// filled from a WidgetModel in AddWidget.
        /// </summary>
        public string insertWidgetQuery {
            get {
                return @"INSERT INTO [dbo].[_as_DSHM_DashboardWidget]
		   ([CreationDate]
		   ,[LastUpdateDate]
		   ,[Type]
		   ,[Name]
		   ,[Title]
		   ,[WidgetId]
		   ,[UserId]
		   ,[Settings])
	 VALUES
		   (GETDATE()
		   ,GETDATE()
		   ,@Type
		   ,@Name
		   ,@Title
		   ,@WidgetId
		   ,@UserId
		   ,@Settings)";
            }
        }

        /// <summary>
        /// Filled from a DatasourceModel in AddDatasource. The stored Query text is only saved
        /// here, never executed by this class.
        /// </summary>
        public string insertDatasourceQuery {
            get {
                return @"INSERT INTO [dbo].[_as_DSHM_QueryDatasource]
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
		   ,GETDATE()
		   ,@DbLogin
		   ,@WidgetId
		   ,@QueryTableName
		   ,@Query
		   ,@QueryDescription
		   ,@ParametersSerialized)";
            }
        }

        /// <summary>
        /// Inserts one dashboard for UserID 0 whose Settings JSON names it Default Dashboard, with
        /// index 0 and an empty WidgetIDs list. The DashboardID literal here must equal the
        /// Guid.Empty value that CheckDefaultDashboardExists searches for. Otherwise the check
        /// never matches, and every run inserts another default row.
        /// </summary>
        public string insertDefaultDashboardQuery {
            get {
                return @"INSERT INTO [dbo].[_as_DSHM_DashboardSettings]
		   ([CreationDate]
		   ,[LastUpdateDate]
		   ,[DashboardID]
		   ,[UserID]
		   ,[Settings])
	 VALUES
		   (GETDATE()
		   ,GETDATE()
		   ,'00000000-0000-0000-0000-000000000000'
		   ,0
		   ,'{""DashboardID"":""00000000-0000-0000-0000-000000000000"",""DashboardIndex"":0,""Name"":""Default Dashboard"",""WidgetIDs"":[],""Widgets"":null}')";
            }
        }

        /// <summary>
        /// Three independent steps. If WidgetId in either table is not uniqueidentifier, the column
        /// is dropped and re-added with that type, so any values it held become NULL. Finally,
        /// ParametersSerialized is added to the datasource table when absent. On a database already
        /// in the new layout every condition is false, so running the script again changes nothing.
        /// </summary>
        public string updateOldDataStructureQuery {
            get {
                return @"IF ( SELECT CASE WHEN DATA_TYPE = 'uniqueidentifier' THEN 1 ELSE 0 END
		FROM INFORMATION_SCHEMA.COLUMNS
		WHERE TABLE_NAME = '_as_DSHM_DashboardWidget'
			AND COLUMN_NAME = 'WidgetId' ) != 1
	BEGIN
		ALTER TABLE dbo._as_DSHM_DashboardWidget
		DROP COLUMN WidgetId

		ALTER TABLE dbo._as_DSHM_DashboardWidget
		ADD [WidgetId] UNIQUEIDENTIFIER
	END

IF ( SELECT CASE WHEN DATA_TYPE = 'uniqueidentifier' THEN 1 ELSE 0 END
		FROM INFORMATION_SCHEMA.COLUMNS
		WHERE TABLE_NAME = '_as_DSHM_QueryDatasource'
			AND COLUMN_NAME = 'WidgetId' ) != 1
	BEGIN
		ALTER TABLE dbo._as_DSHM_QueryDatasource 
		DROP COLUMN WidgetId

		ALTER TABLE dbo._as_DSHM_QueryDatasource 
		ADD [WidgetId] UNIQUEIDENTIFIER
	END

IF NOT EXISTS (
	SELECT COLUMN_NAME
	FROM INFORMATION_SCHEMA.COLUMNS
	WHERE TABLE_NAME = '_as_DSHM_QueryDatasource'
			AND COLUMN_NAME = 'ParametersSerialized' )
ALTER TABLE dbo._as_DSHM_QueryDatasource 
		ADD [ParametersSerialized] VARCHAR(MAX)";
            }
        }

        /// <summary>
        /// Stores the core only. No database work happens until AddWidgets or another method is
        /// called.
        /// </summary>
        public Dashboard(LordenixCore core) {
            Core = core;
        }

        /// <summary>
        /// Add your widgets here to get them between modules and into the data
        /// </summary>
        public void AddWidgets() {
            // Tables come first because the migration alters them and the inserts write to them.
            // On a database without the datasource table, the migration's final step would try to
            // ALTER a table that does not exist.
            CheckCreateTables();
            // Runs before any widget insert. This guarantees the WidgetId columns take GUID values
            // and the ParametersSerialized column exists by the time AddDatasource writes to it.
            UpdateOldDataStructure();
            // The default dashboard is seeded independently of the widgets. Whether it already
            // exists does not affect the calls below.
            CheckInsertDefaultDashboard();

            /// Make use of the ready-made queries (lists, tables) 
            /// or create one manually and call the query method on the widget the show the data
            /// 
            /// Make sure that queries get unique names in case you call it from the widget

            AddWidgetAndDatasource(
                new WidgetModel(4, "Year select", "Year select", Guid.Parse("a12a975e-19e7-4929-af21-10873c0f15f8"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":""""}"),
                new DatasourceModel(1, "Test", @"SELECT
	DISTINCT(iYearID) as [value],
	'Year ' + CONVERT(varchar(50), iYearID) as [name],
	'@year' as [key]
FROM _etblPeriod", "Test", @"{""@year"": 1}")
            );

            // Year-filtered bar chart. Each KPA joins to SDBIPs through its DepartmentId, then to
            // KPI headers, KPIs and actuals. COUNT(*) counts the joined rows, while the SUM counts
            // only rows with Achieved = 1. For example, a KPI with actuals 1 and 0 plus a KPI with
            // no actual gives Total 3 and Achieved 1. The WHERE on Kpi.YearId drops KPAs with no
            // KPI in that year, since NULL never equals @year.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Kpa actuals achieved", "Number of actuals achieved per KPA", Guid.Parse("10a9ef11-75c9-4473-8ffc-fe8c4e7196dc"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Code"",
 ""valueField"": ""total actuals""
},{
				""name"": ""Achieved"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Code"",
 ""valueField"": ""actual achieved""
		  }]
}
	}"),
                new DatasourceModel(1, "GetKpaAchievedActuals", @"SELECT Kpa.ID AS Kpa
		,Kpa.Code AS 'Kpa Code'
		,Kpa.Name AS 'Kpa Name'
		,COUNT(*) AS 'Total actuals'
		,SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS 'Actual achieved'
	FROM " + new Kpa(Core).TableName + @" Kpa
	LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
	LEFT JOIN " + new KpiHeader(Core).TableName + @" Header ON Header.SdbipId = Sdbip.ID
	LEFT JOIN " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
	LEFT JOIN " + new KpiActual(Core).TableName + @" Actual ON Actual.KpiId = Kpi.ID
	WHERE Kpi.YearId = @year
	GROUP BY Kpa.ID, Kpa.Code, Kpa.Name", "Gets the total achieved actuals per kpa", @"{""@year"": 4}")
            );

            // The derived table counts, per responsible department, the KPIs that have no actual
            // with Achieved = 0; a KPI with no actuals at all also counts. Example: three KPIs,
            // one holding a failed actual, give KPI achieved 2. It is joined on DepartmentId, and
            // COALESCE turns departments that are missing from it into 0. AchievedKpi.[KPI
            // achieved] must stay in GROUP BY because it is selected without being aggregated.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Kpa KPI achieved", "Number of KPIs achieved per KPA", Guid.Parse("8e307822-ab94-4d3b-94ff-3985e45d2ba4"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Code"",
 ""valueField"": ""total Kpi""
},{
				""name"": ""Achieved"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Code"",
 ""valueField"": ""kpi achieved""
		  }]
}
	}"),
                new DatasourceModel(1, "GetKpaAchievedKpi", @"SELECT Kpa.ID AS KPA
	,Kpa.Code AS 'Kpa Code'
	,Kpa.Name AS 'Kpa Name'
	,COUNT(*) AS 'Total Kpi'
	,COALESCE(AchievedKpi.[KPI achieved], 0) AS 'Kpi achieved'
FROM " + new Kpa(Core).TableName + @" Kpa
LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
LEFT JOIN " + new KpiHeader(Core).TableName + @" Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN (
	SELECT Sdbip.ResponsibleDepartmentId
		,COUNT(Kpi.ID) AS 'KPI achieved'
	FROM " + new Kpi(Core).TableName + @" Kpi
	LEFT JOIN " + new KpiHeader(Core).TableName + @" Header ON Header.ID = Kpi.KpiHeaderId
	LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Header.SdbipId = Sdbip.ID
	WHERE NOT EXISTS (
		SELECT 1
		FROM " + new KpiActual(Core).TableName + @" Actual
		WHERE Kpi.ID = Actual.KpiId
		AND Actual.Achieved = 0
	)
	GROUP BY Sdbip.ResponsibleDepartmentId
) AchievedKpi ON AchievedKpi.ResponsibleDepartmentId = Kpa.DepartmentId
WHERE Kpi.YearId = @year
GROUP BY Kpa.ID, Kpa.Code, Kpa.Name, AchievedKpi.[KPI achieved]", "Gets the total achieved kpi per kpa", @"{""@year"": 4}")
            );

            // Same counting as the KPA actuals widget, but grouped on the department itself
            // through Sdbip.ResponsibleDepartmentId = Department.ID. The series argumentField and
            // valueField values match the query's column aliases with the first letter lowercased,
            // so renaming an alias means updating the settings JSON as well.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Department actuals achieved", "Number of actuals achieved per department", Guid.Parse("8ea4011c-e9ba-4593-85cd-32bab1cb7b1e"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""department Code"",
 ""valueField"": ""total actuals""
},{
				""name"": ""Achieved"",
 ""type"": ""bar"",
 ""argumentField"": ""department Code"",
 ""valueField"": ""actuals achieved""
		  }]
}
	}"),
                new DatasourceModel(1, " GetDepartmentAchievedKpi", @"SELECT Department.ID AS Department
		,Department.Code AS 'Department Code'
		,Department.Name AS 'Department Name'
		,COUNT(*) AS 'Total actuals'
		,SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS 'Actuals achieved'
	FROM " + new Department(Core).TableName + @" Department
	LEFT JOIN  " + new Sdbip(Core).TableName + @"  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
	LEFT JOIN  " + new KpiHeader(Core).TableName + @"  Header ON Header.SdbipId = Sdbip.ID
	LEFT JOIN  " + new Kpi(Core).TableName + @"  Kpi ON Kpi.KpiHeaderId = Header.ID
	LEFT JOIN  " + new KpiActual(Core).TableName + @"  Actual ON Actual.KpiId = Kpi.ID
	WHERE Kpi.YearId = @year
	GROUP BY Department.ID, Department.Code, Department.Name", "Gets the total achieved actuals per department", @"{""@year"": 4}")
            );

            // Department version of the KPI-achieved count. Total Kpi counts joined KPI rows for
            // the year, and the derived table supplies KPIs without any failed actual, defaulting
            // to 0 through COALESCE.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Department KPI achieved", "Number of KPIs achieved per department", Guid.Parse("1591198a-dad7-43a0-af95-37146e39532a"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""department Code"",
 ""valueField"": ""total Kpi""
},{
				""name"": ""Achieved"",
 ""type"": ""bar"",
 ""argumentField"": ""department Code"",
 ""valueField"": ""kpi achieved""
		  }]
}
	}"),
                new DatasourceModel(1, " GetDepartmentAchievedKpi", @"SELECT Department.ID AS Department
	,Department.Code AS 'Department Code'
	,Department.Name AS 'Department Name'
	,COUNT(*) AS 'Total Kpi'
	,COALESCE(AchievedKpi.[KPI achieved], 0) AS 'Kpi achieved'
FROM  " + new Department(Core).TableName + @"  Department
LEFT JOIN  " + new Sdbip(Core).TableName + @"  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
LEFT JOIN  " + new KpiHeader(Core).TableName + @"  Header ON Header.SdbipId = Sdbip.ID
LEFT JOIN  " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
LEFT JOIN (
	SELECT Sdbip.ResponsibleDepartmentId
		,COUNT(Kpi.ID) AS 'KPI achieved'
	FROM  " + new Kpi(Core).TableName + @" Kpi
	LEFT JOIN  " + new KpiHeader(Core).TableName + @"  Header ON Header.ID = Kpi.KpiHeaderId
	LEFT JOIN  " + new Sdbip(Core).TableName + @"  Sdbip ON Header.SdbipId = Sdbip.ID
	WHERE NOT EXISTS (
		SELECT 1
		FROM  " + new KpiActual(Core).TableName + @"  Actual
		WHERE Kpi.ID = Actual.KpiId
		AND Actual.Achieved = 0
	)
	GROUP BY Sdbip.ResponsibleDepartmentId
) AchievedKpi ON AchievedKpi.ResponsibleDepartmentId = Department.ID
WHERE Kpi.YearId = @year
GROUP BY Department.ID, Department.Code, Department.Name, AchievedKpi.[KPI achieved]", "Gets the total achieved kpi per department", @"{""@year"": 4}")
            );

            // Weighted average rating per KPA: the sum of rating times KPI weight, divided by the
            // weights of rated rows only. Example: weights 2 and 3, with ratings 4 and NULL, give
            // 8 / 2 = 4; the unrated KPI adds nothing to either sum. A KPA whose joined rows carry
            // no rating yields 0 through COALESCE.
            AddWidgetAndDatasource(
                new WidgetModel(3, "KPA rating", "Average rating per KPA", Guid.Parse("c32bef1d-2aea-4448-8205-b28a45eba886"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Code"",
 ""valueField"": ""kpa Rating""
}]
}
	}"),
                new DatasourceModel(1, "GetKpaAverageRating", @"SELECT Kpa.ID AS Kpa
		,Kpa.Code AS 'Kpa Code'
		,Kpa.Name AS 'Kpa Name'
		,COALESCE(SUM(Rating.Rating * Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) AS 'Kpa Rating'
	FROM " + new Kpa(Core).TableName + @" Kpa
	LEFT JOIN  " + new Sdbip(Core).TableName + @"  Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
	LEFT JOIN  " + new KpiHeader(Core).TableName + @"  Header ON Header.SdbipId = Sdbip.ID
	LEFT JOIN  " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
	LEFT JOIN  " + new KpiActual(Core).TableName + @"  Actual ON Kpi.ID = Actual.KpiId
	LEFT JOIN  " + new KpiRating(Core).TableName + @"  Rating ON Rating.KpiActualId = Actual.ID
	WHERE Kpi.YearId = @year
	GROUP BY Kpa.ID, Kpa.Code, Kpa.Name", "Gets the average rating per kpa", @"{""@year"": 4}")
            );

            // Same weighted formula as the KPA rating, grouped per department that is responsible
            // for the SDBIPs.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Department rating", "Average rating per department", Guid.Parse("891f303e-70b0-40bc-8f09-af4aec885492"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""department Code"",
 ""valueField"": ""department Rating""
}]
}
	}"),
                new DatasourceModel(1, "GetDepartmentAverageRating", @"SELECT Department.ID AS Department
		,Department.Code AS 'Department Code'
		,Department.Name AS 'Department Name'
		,COALESCE(SUM(Rating.Rating * Kpi.Weight) / SUM(CASE WHEN Rating.Rating IS NOT NULL THEN Kpi.Weight ELSE 0 END), 0) AS 'Department Rating'
	FROM  " + new Department(Core).TableName + @"  Department
	LEFT JOIN  " + new Sdbip(Core).TableName + @"  Sdbip ON Sdbip.ResponsibleDepartmentId = Department.ID
	LEFT JOIN  " + new KpiHeader(Core).TableName + @"  Header ON Header.SdbipId = Sdbip.ID
	LEFT JOIN  " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
	LEFT JOIN  " + new KpiActual(Core).TableName + @"  Actual ON Kpi.ID = Actual.KpiId
	LEFT JOIN  " + new KpiRating(Core).TableName + @"  Rating ON Rating.KpiActualId = Actual.ID
	WHERE Kpi.YearId = @year
	GROUP BY Department.ID
		, Department.Code
		, Department.Name", "Gets the average rating per department", @"{""@year"": 4}")
            );

            // Lists one row per competency rating of a single user (@userId) in a single PMS
            // period (@period), taken only from rating batches with Status 3. The year description
            // comes from _etblPeriodYear through the period's YearId. The WHERE on Batch and
            // Period columns removes rows where those LEFT JOINs found nothing.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Employee rating competency", "Average rating of employee for all competencies", Guid.Parse("93403537-d865-43d6-9f1f-60a6bfad93e2"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""competencyCode"",
 ""valueField"": ""rating""
}]
}
	}"),
                new DatasourceModel(1, "GetRatingPerCompetencyForEmployee", @"SELECT  PeriodYear.cYearDescription AS Year
	,Period.Name AS Period
	,E.FirstName
,E.LastName
,CG.Name AS CompetencyGroup
,C.Code As CompetencyCode
,C.Name AS CompetencyName
,Rating.Rating
FROM " + new Employee(Core).TableName + @" E
LEFT JOIN " + new CompetencyRating(Core).TableName + @" Rating ON Rating.RatedUserId = E.EmployeeUserId
LEFT JOIN " + new Batch(Core).TableName + @" Batch ON Batch.ID = Rating.RatingBatchId
LEFT JOIN " + new Competency(Core).TableName + @"  C ON C.ID = Rating.CompetencyId 
LEFT JOIN " + new CompetencyGroup(Core).TableName + @" CG ON CG.ID = C.CompetencyGroupId
LEFT JOIN " + new PmsPeriod(Core).TableName + @" Period ON Period.ID = Batch.PmsPeriodId
LEFT JOIN _etblPeriodYear PeriodYear ON PeriodYear.idYear = Period.YearId
WHERE Batch.Status = 3
AND Period.ID = @period
AND E.EmployeeUserId = @userId
ORDER BY PeriodYear.cYearDescription, Period.Name, E.LastName, E.FirstName, CG.ID, C.ID, C.Weight", "Gets the average competency rating for employee", @"{""@userId"": 4,""@period"": 19}")
            );

            // Reaches KPIs through the department whose ResponsiblePersonId is the employee, then
            // that department's SDBIPs, strategic objectives (for the KPA) and KPI headers. The
            // period filter applies to the actual's PmsPeriodId, while the year label comes from
            // the KPI's YearId. The ratings returned are per KPI row with its weight; no averaging
            // is done in SQL.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Employee rating KPI", "Average rating of employee for all KPI's", Guid.Parse("dd7c2f15-3f98-4332-af12-337bf7a5b79d"), 1, @"	{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Total"",
 ""type"": ""bar"",
 ""argumentField"": ""kPA"",
 ""valueField"": ""rating""
}]
}
	}"),
                new DatasourceModel(1, "GetRatingPerKPIForEmployee", @"SELECT PeriodYear.cYearDescription AS Year
	,Period.Name AS Period
	,E.FirstName
	,E.LastName
	--,KPA.ID AS KPA
	,KPA.Name AS KPA
	--,KPI.ID AS KPI
	,Header.Name AS KPI
	,KPI.Weight AS Weight
	,Rating.Rating AS Rating
FROM " + new Employee(Core).TableName + @" E
LEFT JOIN " + new Department(Core).TableName + @" D ON E.EmployeeUserId = D.ResponsiblePersonId
LEFT JOIN " + new Sdbip(Core).TableName + @" SB ON SB.ResponsibleDepartmentId = D.ID
LEFT JOIN " + new StrategicObjective(Core).TableName + @" SO ON SB.StrategicObjectiveId = SO.ID
LEFT JOIN " + new Kpa(Core).TableName + @" KPA ON SO.KpaId = KPA.ID
LEFT JOIN " + new KpiHeader(Core).TableName + @" Header ON Header.SdbipId = SB.ID
LEFT JOIN " + new Kpi(Core).TableName + @" KPI ON KPI.KpiHeaderId = Header.ID
LEFT JOIN " + new KpiActual(Core).TableName + @" Actual ON Actual.KpiId = KPI.ID
LEFT JOIN " + new KpiRating(Core).TableName + @" Rating ON Rating.KpiActualId = Actual.ID
LEFT JOIN " + new PmsPeriod(Core).TableName + @" Period ON Period.ID = Actual.PmsPeriodId
LEFT JOIN _etblPeriodYear PeriodYear ON PeriodYear.idYear = Kpi.YearId
-- Only take into account finished actuals
WHERE -- Actual.Status = 4 
-- Only use panel ratings
Rating.IsOwnRating = 0
--AND KPI.YearId = @YearID
AND Period.ID = @period
AND E.EmployeeUserId = @userId
ORDER BY PeriodYear.cYearDescription, Period.Name, E.LastName, E.FirstName, KPA.ID, KPA.Name, KPI.ID, Header.Name, KPI.Weight, Rating.Rating", "Gets the average KPI rating for employee", @"{""@userId"": 5,""@period"": 9}")
            );

            // Returns a single row: endValue is the number of joined rows for @year, and value is
            // how many of them have Achieved = 1. For example, 40 and 25. The aliases endValue and
            // value are the names the widget reads, so they must not change.
            AddWidgetAndDatasource(
                new WidgetModel(2, "Actuals achieved", "Actuals achieved", Guid.Parse("dfa9b7b2-4cb8-420a-a0d5-fc0075c9934f"), 1, @"	{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{}}"),
                new DatasourceModel(1, "GetPercentageActualsAchieved", @"SELECT COUNT(*) AS 'endValue'
		,SUM(CASE WHEN Actual.Achieved = 1 THEN 1 ELSE 0 END) AS 'value'
	FROM " + new Kpa(Core).TableName + @" Kpa
	LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
	LEFT JOIN " + new KpiHeader(Core).TableName + @" Header ON Header.SdbipId = Sdbip.ID
	LEFT JOIN " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
	LEFT JOIN " + new KpiActual(Core).TableName + @" Actual ON Actual.KpiId = Kpi.ID
	WHERE Kpi.YearId = @year", "Get the percentage of actuals achieved", @"{""@year"": 4}")
            );

            // Starts from _etblPeriodYear so that a year with no KPIs still yields a row with 0
            // and 0. Total counts KPIs per YearId, and Achieved counts KPIs without a failed
            // actual. Example: 10 KPIs, 3 of them with an Achieved = 0 actual, gives endValue 10
            // and value 7.
            AddWidgetAndDatasource(
                new WidgetModel(2, "KPI's achieved", "KPI's achieved", Guid.Parse("46ba27d7-ad2e-46e8-8a04-8a27a99f35a2"), 1, @"	{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{}}"),
                new DatasourceModel(1, "GetPercentageKpiAchieved", @"SELECT Y.idYear AS YearId , COALESCE(Total.endValue, 0) AS 'endValue', COALESCE(Achieved.value, 0) AS 'value'
FROM _etblPeriodYear Y
LEFT JOIN (
	SELECT Kpi.YearId, COALESCE(COUNT(*), 0) AS 'endValue'
		FROM " + new Kpi(Core).TableName + @" Kpi
		GROUP BY Kpi.YearId
) Total ON Y.idYear = Total.YearId
LEFT JOIN (
	SELECT Kpi.YearId, COUNT(*) AS 'value' 
		FROM " + new Kpi(Core).TableName + @" Kpi
		WHERE NOT EXISTS (
			SELECT 1
			FROM " + new KpiActual(Core).TableName + @" Actual
			WHERE Kpi.ID = Actual.KpiId
			AND Actual.Achieved = 0
		)
		GROUP BY Kpi.YearId
) Achieved ON Total.YearId = Achieved.YearId
WHERE Y.idYear = @year", "Get the percentage of KPI's achieved", @"{""@year"": 4}")
            );

            // The Budget subquery sums fBudget over accounts linked to the KPA's KPIs through
            // KpiAccountLink and AccountExtension, limited to periods of @year. The Actual
            // subquery sums debit minus credit from _etblAccBlnc for every period of that year;
            // for example, debit 500 and credit 120 give 380. The two subqueries are joined on KPA
            // ID, starting from Budget, so a KPA with no budget rows in the year does not appear.
            AddWidgetAndDatasource(
                new WidgetModel(3, "Budget and actuals per KPA", "Per KPA - Budget vs Actual", Guid.Parse("d493054c-7d94-4995-80bf-5c10a58946c1"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":{
""series"": [{
				""name"": ""Budget"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Name"",
 ""valueField"": ""budget""
},{
				""name"": ""Actual"",
 ""type"": ""bar"",
 ""argumentField"": ""kpa Name"",
 ""valueField"": ""actuals""
		  }]
}
	}"),
                new DatasourceModel(1, "GetBudgetAndActualPerKpa", @"SELECT Budget.*, Actual.ActualAmount FROM (
	SELECT Kpa.ID AS KPA
		,Kpa.Code AS 'Kpa Code'
		,Kpa.Name AS 'Kpa Name'
		,ROUND(SUM(B.fBudget),2) AS 'Budget'
	FROM _as_DORDERA_Kpa Kpa  
	LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
	LEFT JOIN " + new KpiHeader(Core).TableName + @" KH ON KH.SdbipId = Sdbip.ID
	LEFT JOIN " + new Kpi(Core).TableName + @" K	 ON K.KpiHeaderId = KH.ID
	LEFT JOIN " + new KpiAccountLink(Core).TableName + @" KL ON KL.KpiId = K.ID
	LEFT JOIN " + new AccountExtension(Core).TableName + @" AE ON AE.ID = KL.AccountExtensionId
	LEFT JOIN Accounts A ON A.AccountLink = AE.AccountId
	LEFT JOIN _etblBudgets B ON B.iBudgetAccountID = A.AccountLink
	LEFT JOIN _etblPeriod P ON B.iBudgetPeriodID = P.idPeriod
	WHERE P.iYearID = @year
	GROUP BY Kpa.ID
		,Kpa.Code
		,Kpa.Name
) Budget
LEFT JOIN (
	SELECT Kpa.ID AS KPA
		,Kpa.Code AS 'Kpa Code'
		,Kpa.Name AS 'Kpa Name'
		,COALESCE(ROUND(SUM(AB.fActualDebit - AB.fActualCredit),2),0) as ActualAmount 
	FROM " + new Kpa(Core).TableName + @" Kpa  
	LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
	LEFT JOIN " + new KpiHeader(Core).TableName + @" KH ON KH.SdbipId = Sdbip.ID
	LEFT JOIN " + new Kpi(Core).TableName + @" K	 ON K.KpiHeaderId = KH.ID
	LEFT JOIN " + new KpiAccountLink(Core).TableName + @" KL ON KL.KpiId = K.ID
	LEFT JOIN " + new AccountExtension(Core).TableName + @" AE ON AE.ID = KL.AccountExtensionId
	LEFT JOIN _etblPeriod P ON P.iYearID = @year
	LEFT JOIN _etblAccBlnc AB ON AB.iAccBlncAccountID = AE.AccountId AND AB.iAccBlncPeriodID = P.idPeriod
	--LEFT JOIN PostGL GL ON GL.AccountLink = A.AccountLink
	GROUP BY Kpa.ID
		,Kpa.Code
		,Kpa.Name
) Actual ON Budget.KPA = Actual.KPA", "Get the percentage of KPI's achieved", @"{""@year"": 4}")
            );

            // Grid widget grouped by kpaCode (groupIndex 0) with editing and filtering off. The
            // inner query labels each actual's variance as Target minus Actual. CalcMethod 1 keeps
            // a negative difference, such as target 10 and actual 12 giving -2. CalcMethod 2 keeps
            // a positive one, such as target 10 and actual 8 giving 2. For ValueType 3 it keeps
            // late dates as a day count, such as "5 days". Rows marked 'filter' are removed
            // outside, while other value types return '' and are kept.
            AddWidgetAndDatasource(
                new WidgetModel(0, "Negative KPI's", "KPI's with negative variance", Guid.Parse("58aa4cab-afa1-4ab3-b935-8fed502d07b7"), 1, @"{""TileWidth"":8,""TileHeight"":2,""ComponentSettings"":{
""columns"": [{
				""dataField"": ""kpaCode"", 
	""caption"":""KPA code"",
	""groupIndex"":""0""
},{
				""dataField"": ""kpaName"", 
	""caption"":""'KPA name""
		  },{
				""dataField"": ""sdbipCode"", 
	""caption"":""SDBIP code""
		  },{
				""dataField"": ""kpiCode"", 
	""caption"":""KPI code""
		  },{
				""dataField"": ""period"", 
	""caption"":""Period""
		  },{
				""dataField"": ""target"", 
	""caption"":""Target""
		  },{
				""dataField"": ""actual"", 
	""caption"":""Actual""
		  },{
				""dataField"": ""variance"", 
	""caption"":""Variance""
		  }],
""allowAdd"": false,
""allowDelete"": false,
""allowEdit"": false,
""allowView"": false,
""allowFiltering"": false
}
	}"),
                new DatasourceModel(1, "GetKpiWithNegativeVariaton", @"SELECT * FROM (	
	SELECT Kpa.Code AS 'KpaCode'
		,Kpa.Name AS 'KpaName'
		,Sdbip.Code AS SdbipCode
		,Header.Code AS KpiCode
		--,Kpi.YearId AS KpiYearId
		,P.Name + '-' + Y.cYearDescription AS Period
		,a.ID as A
		,A.Target As Target
		,A.ActualAchieved AS Actual
		,CASE
			WHEN Header.ValueType IN (1,2) THEN 
				CASE WHEN (Header.CalcMethod = 1 AND (CAST(A.Target as float) - CAST(A.ActualAchieved as float)) < 0 )
					OR (Header.CalcMethod = 2 AND (CAST(A.Target as float) - CAST(A.ActualAchieved as float)) > 0 )
				THEN CAST(CAST(A.Target as float) - CAST(A.ActualAchieved as float) AS varchar(25)) ELSE 'filter' END
			WHEN Header.ValueType = 3 THEN 
				CASE WHEN (Header.CalcMethod = 1 AND CONVERT(DATE,A.Target) < CONVERT(DATE,A.ActualAchieved))
					OR (Header.CalcMethod = 2 AND A.Target > A.ActualAchieved )
				THEN CAST(DATEDIFF(DAY,CONVERT(DATE,A.Target),CONVERT(DATE,A.ActualAchieved)) AS varchar(25)) + ' days' ELSE 'filter' END
			ELSE ''
		END	AS Variance
	FROM " + new Kpa(Core).TableName + @" Kpa  
	LEFT JOIN " + new Sdbip(Core).TableName + @" Sdbip ON Sdbip.ResponsibleDepartmentId = Kpa.DepartmentId
	LEFT JOIN " + new KpiHeader(Core).TableName + @" Header ON Header.SdbipId = Sdbip.ID
	LEFT JOIN " + new Kpi(Core).TableName + @" Kpi ON Kpi.KpiHeaderId = Header.ID
	LEFT JOIN " + new KpiActual(Core).TableName + @" A ON A.KpiId = Kpi.ID
	LEFT JOIN " + new PmsPeriod(Core).TableName + @" P ON P.ID = A.PmsPeriodId
	LEFT JOIN _etblPeriodYear Y ON P.YearId = Y.idYear
	WHERE A.Status != 1
) Unfiltered WHERE Unfiltered.Variance != 'filter'", "Get the percentage of KPI's achieved", @"{}")
            );

            // Selector widget, like the year selector. Each row gives a value (the PMS period ID),
            // a display name of period name plus year description, and the constant key '@period'.
            // That is the parameter name the employee rating queries filter on.
            AddWidgetAndDatasource(
                new WidgetModel(4, "Period select", "Period select", Guid.Parse("d10d33d6-a4f8-40f1-9799-9e27989cb636"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":""""}"),
                new DatasourceModel(1, "GetPeriod", @"SELECT
   DISTINCT(ID) as [value],
   P.Name + ' - ' +  Y.cYearDescription as [name],
   '@period' as [key]
FROM " + new PmsPeriod(Core).TableName + @" P
LEFT JOIN _etblPeriodYear Y ON P.YearId = Y.idYear", "Get Period", @"{""@period"": 1}")
            );

            // One rounded weighted average over all ratings whose actual's period falls in @year.
            // Example: weights 2 and 3 with ratings 4 and 5 give (8 + 15) / 5 = 4.6. Rows with a
            // NULL rating count in neither sum.
            AddWidgetAndDatasource(
                new WidgetModel(5, "Overall KPI Rating", "Average KPI rating", Guid.Parse("e4f037fa-00e1-44a2-922d-918265e22e8c"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":""""}"),
                new DatasourceModel(1, "OverallKpiRating", @"SELECT ROUND(SUM(K.Weight * R.Rating) / SUM(CASE WHEN R.Rating IS NOT NULL THEN K.Weight ELSE 0 END),1) AS Rating
FROM " + new KpiRating(Core).TableName + @" R
LEFT JOIN " + new KpiActual(Core).TableName + @" A ON R.KpiActualId = A.ID
LEFT JOIN " + new Kpi(Core).TableName + @" K ON K.ID = A.KpiId
LEFT JOIN " + new PmsPeriod(Core).TableName + @" P ON A.PmsPeriodId = P.ID
WHERE P.YearId = @year", "Get Period", @"{""@year"": 4}")
            );

            // The only widget added without a datasource: AddWidget is called directly, so no row
            // is written to the datasource table for it.
            AddWidget(
                new WidgetModel(6, "Task module overview", "To Do", Guid.Parse("A1A6E7BF-5137-4E30-A6E6-186F95BEEFB7"), 1, @"{""TileWidth"":2,""TileHeight"":1,""ComponentSettings"":""""}", false)
            );
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void UpdateOldDataStructure() {
            // Runs unconditionally on every seeding pass. The script itself checks
            // INFORMATION_SCHEMA, so it only alters tables that are still in the older layout.
            Core.Database.Run(updateOldDataStructureQuery);
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void CheckCreateTable(string tableName, string query) {
            // Creates the table only when the check returns false. An existing table is left as it
            // is, so column changes reach it only through updateOldDataStructureQuery.
            if ( !Core.Database.CheckIfTableExists(tableName) ) {
                Core.Database.Run(query);
            }
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void CheckCreateTables() {
            // Each table is checked and created on its own, so a database missing only one of them
            // gets just that one.
            CheckCreateTable(DashboardWidgetTable, createDashboardWidgetTableQuery);
            CheckCreateTable(QueryDatasourceTable, createQueryDatasourceTableQuery);
            CheckCreateTable(DashboardSettingsTable, createDashboardSettingsTableQuery);
        }

        public bool CheckWidgetDataExists(string tableName, Guid widgetId) {
            // The table name is concatenated into the SQL text, while the GUID goes in as a string
            // parameter. Callers here pass only DashboardWidgetTable or QueryDatasourceTable, both
            // of which have a WidgetId column. Any count above zero, duplicates included, returns
            // true.
            if ( Core.Database.RunScalar<int>("SELECT COUNT(*) FROM " + tableName + " WHERE WidgetId = @guid", new Dictionary<string, object> { { "@guid", widgetId.ToString() } }) > 0 ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void AddWidgetAndDatasource(WidgetModel widgetModel, DatasourceModel datasourceModel) {
            // The datasource is built without a widget id. Copying it here is what ties the
            // datasource row to the widget row, because both inserts key on this value.
            datasourceModel.SetWidgetId(widgetModel.WidgetId);

            // Widget and datasource are checked separately. If the widget row exists but its
            // datasource does not, only the datasource is inserted.
            AddWidget(widgetModel);
            AddDatasource(datasourceModel);
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void AddWidget(WidgetModel widgetModel) {
            // Existence is judged by WidgetId alone. Changing the name, title or settings of an
            // already seeded widget has no effect on a database that holds a row with that id.
            if ( CheckWidgetDataExists(DashboardWidgetTable, widgetModel.WidgetId) ) { return; }

            // Values travel as command parameters rather than being spliced into the SQL. The JSON
            // settings, with their quotes and line breaks, are therefore stored as written.
            var parameters = new Dictionary<string, object> {
                { "@Type", widgetModel.Type },
                { "@Name", widgetModel.Name },
                { "@Title", widgetModel.Title },
                { "WidgetId", widgetModel.WidgetId.ToString() },
                { "UserId", widgetModel.UserId },
                { "Settings", widgetModel.Settings }
            };

            Core.Database.Run(insertWidgetQuery, parameters);
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void AddDatasource(DatasourceModel datasourceModel) {
            // At most one datasource per WidgetId is inserted. Editing the query text of an
            // already seeded widget therefore does not update the stored row.
            if ( CheckWidgetDataExists(QueryDatasourceTable, datasourceModel.WidgetId) ) { return; }

            // The query text and its JSON parameter map are stored as plain values; they are run
            // later by whatever reads the datasource table.
            var parameters = new Dictionary<string, object> {
                { "@DbLogin", datasourceModel.DbLogin },
                { "@WidgetId", datasourceModel.WidgetId.ToString() },
                { "@QueryTableName", datasourceModel.QueryTableName },
                { "@Query", datasourceModel.Query },
                { "QueryDescription", datasourceModel.QueryDescription },
                { "ParametersSerialized", datasourceModel.ParametersSerialized }
            };

            Core.Database.Run(insertDatasourceQuery, parameters);
        }

        /// <summary>
        /// Do not call this method manually
        /// </summary>
        public virtual void CheckInsertDefaultDashboard() {
            // Guarantees a single default dashboard row across repeated runs.
            if ( CheckDefaultDashboardExists() ) { return; }

            Core.Database.Run(insertDefaultDashboardQuery);
        }

        public bool CheckDefaultDashboardExists() {
            // Matches DashboardId against Guid.Empty passed as a string. Any row found, whatever
            // its UserID, counts as the default existing.
            if ( Core.Database.RunScalar<int>("SELECT COUNT(*) FROM " + DashboardSettingsTable + " WHERE DashboardId = @guid", new Dictionary<string, object> { { "@guid", Guid.Empty.ToString() } }) > 0 ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Plain holder whose values AddWidget passes straight into insertWidgetQuery. Every call
        /// in AddWidgets uses UserId 1 and a JSON Settings string with TileWidth, TileHeight and
        /// ComponentSettings.
        /// </summary>
        public class WidgetModel {
            public int Type { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
            public Guid WidgetId { get; set; }
            public long UserId { get; set; }
            public string Settings { get; set; }
            /// <summary>
            /// Set to false only for the task overview widget. It is not among the columns
            /// insertWidgetQuery writes.
            /// </summary>
            public bool UseDatasource { get; set; }

            /// <summary>
            /// useDatasource defaults to true, so only widgets seeded without a datasource need to
            /// pass false.
            /// </summary>
            public WidgetModel(int type, string name, string title, Guid widgetId, long userId, string settings, bool useDatasource = true) {
                Type = type;
                Name = name;
                Title = title;
                WidgetId = widgetId;
                UserId = userId;
                Settings = settings;
                UseDatasource = useDatasource;
            }
        }

        /// <summary>
        /// WidgetId is not a constructor argument and keeps its default Guid value until
        /// SetWidgetId is called. AddWidgetAndDatasource does that before inserting.
        /// </summary>
        public class DatasourceModel {
            public long DbLogin { get; set; }
            public Guid WidgetId { get; set; }
            public string QueryTableName { get; set; }
            public string Query { get; set; }
            public string QueryDescription { get; set; }
            public string ParametersSerialized { get; set; }

            /// <summary>
            /// The query name, query text, description and parameter JSON are stored unchanged.
            /// DbLogin is 1 in every call made by AddWidgets.
            /// </summary>
            public DatasourceModel(long dbLogin, string queryTableName, string query, string queryDescription, string parametersSerialized) {
                DbLogin = dbLogin;
                QueryTableName = queryTableName;
                Query = query;
                QueryDescription = queryDescription;
                ParametersSerialized = parametersSerialized;
            }

            /// <summary>
            /// Called by AddWidgetAndDatasource with the paired widget's id, before either insert
            /// runs.
            /// </summary>
            public void SetWidgetId(Guid widgetId) {
                WidgetId = widgetId;
            }
        }
    }

}
