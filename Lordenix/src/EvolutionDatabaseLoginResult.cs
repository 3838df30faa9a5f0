using Lordenix.Data.Databases.MSSQL;
using System;
using System.Diagnostics.CodeAnalysis;
namespace Lordenix
{

    /// <summary>
    /// Contains Evolution Login Results
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class EvolutionDatabaseLoginResult
    {
        /// <summary>
        /// Connection to Business DataBase
        /// </summary>
        public SqlDatabaseConnection BusinessDatabase { get; set; }

        /// <summary>
        /// Connection to EvoCommon DataBase
        /// </summary>
        public SqlDatabaseConnection EvolutionCommonDatabase { get; set; }

        /// <summary>
        /// Contains a Guid
        /// </summary>
        public Guid SessionID { get; set; }

        /// <summary>
        /// Gets the Serial
        /// </summary>
        public string EvolutionSDKSerial => "EVOLUTION_SDK_SERIAL";

        /// <summary>
        /// Gets LordenixKey
        /// </summary>
        public string EvolutionSDKKey => "EVOLUTION_SDK_KEY";

        /// <summary>
        /// Gets or Sets AccessCode
        /// </summary>
        public string EvolutionSDKAccessCode { get; set; }

        /// <summary>
        /// Gets or Sets AgentCode
        /// </summary>
        public string AgentCode { get; set; }
    }
}
