/*
 * Defines an update script that widens three description columns by altering them in place, with
 * no parameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._17.Scripts {
    [ExcludeFromCodeCoverage]
    public class UpdateColumnLengths : IUpdateScripts {
        public int UpdateScriptRunOrder {
            // Run order 1, lower than the 5 used by UpdateAutoMapperScript.
            get { return 1; }
        }

        public string UpdateScriptName {
            get { return "Updates several description colums to ensure they are the proper length"; }
        }

        public string UpdateScriptQuery {
            // The empty string concatenation adds nothing. The two account description columns
            // become varchar(500) and _etblGLSegment.cdescription becomes varchar(850).
            get { return @"Alter Table _as_DORDERA_accountsAllversions_audit Alter COLUMN description varchar(500)
" + "" + @"
Alter Table _as_DORDERA_accountsAllversions Alter COLUMN description varchar(500)

Alter Table _etblGLSegment Alter COLUMN cdescription varchar(850)"; }
        }

        public Dictionary<string, object> Parameters {
            get { return new Dictionary<string, object>(); }
        }
    }
}
