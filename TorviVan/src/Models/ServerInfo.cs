/*
 * Data-aware record of a SQL Server connection, with name, server, database and username required
 * and password optional. Validation first runs the DataAnnotations checks. It then always rebuilds
 * ConnectionString from the current fields and tries to open a real connection, even when required
 * fields are missing, and adds any failure as an error. So validating overwrites ConnectionString
 * and may wait for the connection timeout when the server cannot be reached.
 */
using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Linq;

namespace TorviVan.Models
{
    public class ServerInfo : DataAwareObject, IValidatable
    {
        [Required]
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Left out of JSON output; SetConnectionString derives it from Server, Database, Username
        /// and Password.
        /// </summary>
        [JsonIgnore]
        public string ConnectionString { get; set; }
        [Required]
        public string Server { get; set; }
        [Required]
        public string Database { get; set; }
        [Required]
        public string Username { get; set; }
        public string Password { get; set; }

        public ServerInfo() : this(WebApiCore.LordenixCore) { }
        public ServerInfo(LordenixCore lordenixCore) : base(lordenixCore) { }

        public void SetConnectionString()
        {
            var connectionStringBuilder = new SqlConnectionStringBuilder
            {
                DataSource = Server ?? "",
                InitialCatalog = Database ?? "",
                UserID = Username ?? "",
                Password = Password ?? ""
            };
            ConnectionString = connectionStringBuilder.ConnectionString;
        }

        public ErrorCollection GetValidationErrors()
        {
            var validationContext = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, validationContext, results, validateAllProperties: true);

            // Cast the result from the Microsoft library to the CoreLibrary ValidationResult as the api requires it in that format
            var ret = new ErrorCollection(results);
            SetConnectionString();
            try
            {
                // Any exception from building or opening the connection is caught below and
                // becomes one error entry carrying the exception's message.
                ValidateConnection(ConnectionString);
            }
            catch (Exception ex)
            {
                ret.Add(ElriDex.Enums.Severity.ERROR, "Invalid connection, message: " + ex.Message);
            }

            return ret;
        }

        void ValidateConnection(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);

            using (var connection = new SqlConnection(connectionString))
            {
                // Opening and then disposing the connection is the whole test; failures propagate
                // to GetValidationErrors.
                connection.Open();
            }
        }
    }
}
