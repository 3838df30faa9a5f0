/*
 * Overwrites the Value of the _as_DORDERA_Settings row named BreakdownPrefix with a fixed template
 * string. The template names two fields in braces, each followed by an underscore.
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._10.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateBreakdownPrefix : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;
        public string UpdateScriptName => "Update Breakdown prefix template";

        /// <summary>
        /// If no row has the name BreakdownPrefix, the UPDATE changes nothing; it never inserts a
        /// row.
        /// </summary>
        public string UpdateScriptQuery => @"

UPDATE _as_DORDERA_Settings
SET [Value] = '{_as_DORDERA_MunicipalSettings.MunicipalDemarcationCode}_{IdpId._as_DORDERA_Idp.Code}_'
WHERE [Name] = 'BreakdownPrefix'

";
        public Dictionary<string, object> Parameters => new();
    }
}
