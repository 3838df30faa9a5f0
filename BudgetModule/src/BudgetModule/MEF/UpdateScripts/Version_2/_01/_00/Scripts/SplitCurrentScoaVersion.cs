/*
 * Splits one SCOA version setting into two. The existing row is renamed to the Dordera setting,
 * and a Sage setting is added with the same value. It has the lowest run order among these
 * scripts.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SplitCurrentScoaVersion : IUpdateScripts {
        public int UpdateScriptRunOrder {
            get {
                return 1;
            }
        }

        public string UpdateScriptName {
            get {
                return "Splits the current scoa version setting into DORDERA and Sage version";
            }
        }

        /// <summary>
        /// The value must be read before the rename, because afterwards the old name no longer
        /// exists. For example, CurrentSCOAVersionId = '3' becomes CurrentDorderaSCOAVersionId =
        /// '3' plus a new CurrentSageSCOAVersionId = '3'. On a rerun the Sage row already exists,
        /// so no insert happens.
        /// </summary>
        public string UpdateScriptQuery {
            get {
                return @"DECLARE @SCOAVersion varchar(max)
SELECT @SCOAVersion = Value FROM _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentSCOAVersionId'

UPDATE _as_DORDERA_MunicipalSettings SET Name = 'CurrentDorderaSCOAVersionId' WHERE Name = 'CurrentSCOAVersionId'

IF ( NOT EXISTS ( SELECT * FROM _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentSageSCOAVersionId' ) )
	INSERT INTO _as_DORDERA_MunicipalSettings(Name, Value ) VALUES( 'CurrentSageSCOAVersionId', @SCOAVersion )";
            }
        }

        public Dictionary<string, object> Parameters {
            get {
                return new Dictionary<string, object>();
            }
        }
    }
}
