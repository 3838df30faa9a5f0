/*
 * Supplies the DevExpress data source wizard with connections built from DatareaderLogins records.
 * GetConnectionDescriptions keys each login by its ID written as a string.
 * GetDataConnectionParameters parses such a string back with Convert.ToInt64, loads that login and
 * builds SQL Server parameters that use SQL Server authentication with the stored user name and
 * password.
 */
using Lordenix.Helpers.Extentions;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Web;
using System;
using System.Collections.Generic;

namespace ReportContracts.Helpers
{
    class DBLoginConnectionStringsProvider : IDataSourceWizardConnectionStringsProvider
    {
        Lordenix.LordenixCore core;

        public DBLoginConnectionStringsProvider(Lordenix.LordenixCore core = null)
        {
            this.core = core ?? Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher();
        }

        public Dictionary<string, string> GetConnectionDescriptions()
        {
            var result = new Dictionary<string, string>();
            foreach (Lordenix.Report.DatareaderLogins dbl in new Lordenix.Report.DatareaderLogins(core).GetList<Lordenix.Report.DatareaderLogins>())
            {
                // Dictionary.Add throws ArgumentException if two logins give the same ID string.
                result.Add(Convert.ToString(dbl.ID), dbl.Name);
            }
            return result;
        }

        public DataConnectionParametersBase GetDataConnectionParameters(string name)
        {
            // A name that is not a whole number makes Convert.ToInt64 throw FormatException, while
            // a null name converts to 0.
            var dbl = new Lordenix.Report.DatareaderLogins(core).LoadById<Lordenix.Report.DatareaderLogins>(Convert.ToInt64(name));

            return new MsSqlConnectionParameters(dbl.ServerName, dbl.DatabaseName, dbl.UserName, dbl.PassWord
                , DevExpress.DataAccess.ConnectionParameters.MsSqlAuthorizationType.SqlServer);
        }
    }
}
