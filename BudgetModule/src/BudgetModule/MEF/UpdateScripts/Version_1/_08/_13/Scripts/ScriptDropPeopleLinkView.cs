/*
 * Drops the _AS_PeopleLink view when sys.views lists it, and does nothing when it is absent. Its
 * order of 6 puts it just before ScriptUpdatePeopleLinkView, whose CREATE VIEW would fail if the
 * view still existed.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptDropPeopleLinkView : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 6;

        public string UpdateScriptName => "Drop the People Link View";

        public string UpdateScriptQuery => @"
	IF EXISTS(select * FROM sys.views where name = '_AS_PeopleLink')   
	BEGIN 
		DROP VIEW [_AS_PeopleLink]
	END";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };

    }
}
