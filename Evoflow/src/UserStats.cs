/*
 * Counts a user's to-authorize and pending flows by reusing the overview stores. Each count copies
 * the store's options through a JSON round trip and replaces the columns with one distinct count.
 * It then has the database build the SQL and runs it with @AuthenticatedUser bound to the user id.
 * GetStats runs both counts on the same database.
 */
using Lordenix;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Evoflow.Helper;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evoflow
{
	public class UserStats
	{
		public int ToAuthorize { get; set; }
		public int Pending { get; set; }


		static int getToAuthCount(long UserID, Lordenix.Data.Databases.IDatabaseObject db)
		{
			// Serialising and deserialising produces a separate copy, so clearing its columns
			// leaves the store's own object untouched.
			var options = JsonConvert.DeserializeObject<SQLQueryOptions>(JsonConvert.SerializeObject(OverviewDataStores.GetToAuthorize()));
			options.Select.From = "_as_WF_FlowStatus flowStatus";
			options.Select.Columns.Clear();
			// A single aggregate column makes the query return one scalar row.
			options.Select.Columns.Add("COALESCE(COUNT(DISTINCT ID),0)");


			var query = db.CreateSelectQuery(options);

			// This binding fills every @AuthenticatedUser in the store's filter, including inside
			// the UM_User subquery.
			var Parameters = new Dictionary<string, object>() { { "@AuthenticatedUser", UserID } };

			return db.RunScalar<int>(query.Query, Parameters);
		}

		static int getPendingCount(long UserID, Lordenix.Data.Databases.IDatabaseObject db)
		{
			var options = JsonConvert.DeserializeObject<SQLQueryOptions>(JsonConvert.SerializeObject(OverviewDataStores.GetPendingStore()));
			options.Select.From = "_as_WF_FlowStatus flowStatus";
			options.Select.Columns.Clear();
			options.Select.Columns.Add("COALESCE(COUNT(DISTINCT ID),0)");

			
			var query = db.CreateSelectQuery(options);
			
			var Parameters = new Dictionary<string, object>() { { "@AuthenticatedUser", UserID } };
			
			return db.RunScalar<int>(query.Query, Parameters);
		}

		public static UserStats GetStats(long UserID, Lordenix.Data.Databases.IDatabaseObject db)
		{
			return new UserStats()
			{
				ToAuthorize = getToAuthCount(UserID, db),
				Pending = getPendingCount(UserID, db)
			};
		}
	}
}
