/*
 * Recreates the _AS_PeopleLink view over _rtblPeople, adding each person's iDebtorID and cModule
 * from _rtblPeopleLinks. It runs seventh, straight after the script that drops the view, because
 * CREATE VIEW fails on an existing name.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdatePeopleLinkView : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 7;

        public string UpdateScriptName => "Update the People Link View";

        /// <summary>
        /// The LEFT OUTER JOIN keeps people without links, whose iDebtorID and cModule come back
        /// NULL. A person with several links gets one row per link, so idPeople is not unique in
        /// the view.
        /// </summary>
        public string UpdateScriptQuery => @"
	CREATE VIEW [dbo].[_AS_PeopleLink]
	AS
	SELECT		dbo._rtblPeople.idPeople, dbo._rtblPeople.cFirstName, dbo._rtblPeople.cInitials, dbo._rtblPeople.cLastName, dbo._rtblPeople.cDisplayName, dbo._rtblPeople.cTitle, dbo._rtblPeople.cDescription, 
						dbo._rtblPeople.cTelWork, dbo._rtblPeople.cTelFax, dbo._rtblPeople.cTelMobile, dbo._rtblPeople.cTelHome, dbo._rtblPeople.cEmail, dbo._rtblPeople.cWebPage, dbo._rtblPeople.cComments, 
						dbo._rtblPeople.cAddress, dbo._rtblPeople.cPostalAddress, dbo._rtblPeople.iBusDeptID, dbo._rtblPeople.iBusDesigID, dbo._rtblPeople.dBirthDate, dbo._rtblPeople.dPeopleTimeStamp, 
						dbo._rtblPeople._rtblPeople_iBranchID, dbo._rtblPeople._rtblPeople_dCreatedDate, dbo._rtblPeople._rtblPeople_dModifiedDate, dbo._rtblPeople._rtblPeople_iCreatedBranchID, 
						dbo._rtblPeople._rtblPeople_iModifiedBranchID, dbo._rtblPeople._rtblPeople_iCreatedAgentID, dbo._rtblPeople._rtblPeople_iModifiedAgentID, dbo._rtblPeople._rtblPeople_iChangeSetID, 
						dbo._rtblPeopleLinks.iDebtorID, dbo._rtblPeopleLinks.cModule
	FROM			dbo._rtblPeople LEFT OUTER JOIN
						dbo._rtblPeopleLinks ON dbo._rtblPeopleLinks.iPeopleID = dbo._rtblPeople.idPeople";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };
    }
}
