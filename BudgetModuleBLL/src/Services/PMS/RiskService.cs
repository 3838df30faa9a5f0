/*
 * Runs the risk lifecycle from Open to Mitigated to MitigationConfirmed, with Cancelled as a side
 * exit. Each state-changing method loads the risk by ID and returns a failed result for a missing
 * risk, a wrong status or the wrong user. Only then does it set fields and save asynchronously.
 * The responsible person mitigates, while the creator confirms and cancels. ValidateSave adds
 * rules for new risks and due dates before base validation.
 */
using Lordenix;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.PMS;
using Lordenix.Models;
using TorviVan.Controllers;
using TorviVan;
using ElriDex.Models;
using System.Data;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Web.Http;
using System.Web.Http.Cors;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Structs.PMS;
using ElriDex.Helpers;

namespace BudgetModule.BLL.Services.PMS
{
	[ExcludeFromCodeCoverage]
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	[RoutePrefix("api/Risk")]
	public class RiskService : BaseController<Risk>
	{
		public RiskService(LordenixCore core) : base(core) { }

		/// <summary>
		/// Returns risks where the user is either the responsible person or the creator. RiskID is
		/// prefixed with 'R', so ID 42 becomes "R42". The left join keeps risks with no matching
		/// user, with a null name.
		/// </summary>
		public DataTable GetWithResponsiblePersons(long userId)
		{
			return Core.Database.FillTable(@"
SELECT CONCAT('R', risk.ID) AS RiskID, risk.*, u.Username AS ResponisblePersonName 
FROM _as_DORDERA_Risk risk
LEFT JOIN UM_User u
ON risk.ResponsiblePersonId = u.ID
WHERE risk.ResponsiblePersonId = @userId
OR risk.CreatedById = @userId", new Dictionary<string, object> {
			{ "@userId", userId }
		});
		}

		public async Task<Lordenix.Models.ActionResult<Risk>> MitigateRisk(RiskMitigation mitigation, long userId)
		{
			//Rules
			//1. Only responsible person may mitigate.
			//2. Mitigation date must be after identification date
			var risk = new Risk().GetList<Risk>(new Dictionary<string, object>
			{
				{ nameof(Risk.ID), mitigation.RiskId }
			}).FirstOrDefault();

			if (risk == null)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk not found");
			}

			// Checks run in order: already mitigated or confirmed, cancelled, wrong user, then
			// date. The first failure found is returned.
			if (risk.Status == RiskMitigationStatus.Mitigated || risk.Status == RiskMitigationStatus.MitigationConfirmed)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk already mitigated");
			}

			if (risk.Status == RiskMitigationStatus.Cancelled)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk has been cancelled");
			}

			if (risk.ResponsiblePersonId != userId)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Not the responsible person for this risk");
			}

			// The comparison is strict, so a mitigation date equal to the identification date is
			// refused.
			if (mitigation.MitigationDate <= risk.IdentificationDate)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Identification date should be before mitigation date");
			}

			// The mitigating user is recorded alongside the new status, text and date.
			risk.MitigatorId = userId;
			risk.Status = RiskMitigationStatus.Mitigated;
			risk.Mitigation = mitigation.Mitigation;
			risk.MitigationDate = mitigation.MitigationDate;

			await risk.SaveAsync(false);

			return Lordenix.Models.ActionResultHelpers.ReturnValid(risk);
		}

		public async Task<Lordenix.Models.ActionResult<Risk>> ConfirmMitigation(long riskId, long userId)
		{
			//Rules
			//1. Risk must be mitigated
			//2. Only creator may confirm.
			var risk = new Risk().GetList<Risk>(new Dictionary<string, object>
			{
				{ nameof(Risk.ID), riskId }
			}).FirstOrDefault();

			if (risk == null)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk not found");
			}

			// Only Open and Cancelled are refused here. Any other status, including
			// MitigationConfirmed, is set to MitigationConfirmed and saved.
			if (risk.Status == RiskMitigationStatus.Open)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk not yet mitigated");
			}

			if (risk.Status == RiskMitigationStatus.Cancelled)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk has been cancelled");
			}

			if (risk.CreatedById != userId)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "User not authorized to confirm mitigation");
			}

			risk.Status = RiskMitigationStatus.MitigationConfirmed;

			await risk.SaveAsync(false);

			return Lordenix.Models.ActionResultHelpers.ReturnValid(risk);
		}

		/// <summary>
		/// Checks only that the risk exists and that the caller created it. No status is checked,
		/// so a mitigated or confirmed risk can still be cancelled.
		/// </summary>
		public async Task<Lordenix.Models.ActionResult<Risk>> CancelRisk(CancelRisk cancelRisk, long userId)
		{
			var risk = new Risk().GetList<Risk>(new Dictionary<string, object>
			{
				{ nameof(Risk.ID), cancelRisk.RiskId }
			}).FirstOrDefault();

			if (risk == null)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "Risk not found");
			}

			if (risk.CreatedById != userId)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<Risk>(null, "User not authorized to cancel risk");
			}

			risk.Status = RiskMitigationStatus.Cancelled;
			risk.CancelReason = cancelRisk.CancelReason;

			await risk.SaveAsync(false);

			return Lordenix.Models.ActionResultHelpers.ReturnValid(risk);
		}

		public override ElriDex.Models.ActionResult<Risk> ValidateSave(Risk data)
		{
			// A new risk (ID 0) is refused only when its Mitigation text is not an empty string
			// and its status is not Open.
			if(data.ID == 0 && data.Mitigation != "" && data.Status != RiskMitigationStatus.Open)
			{
				//Saving a new one and it is mitigated, which is invalid state.
				return ElriDex.Helpers.ActionResultHelpers.ReturnFailedMessage<Risk>(data, "New risk must be open and not mitigated");
			}

			// Only a due date strictly earlier than the identification date fails. Equal dates
			// pass.
			if(data.MitigationDueDate < data.IdentificationDate)
			{
				return ElriDex.Helpers.ActionResultHelpers.ReturnFailedMessage<Risk>(data, "Mitigation due date should be before identification date");
			}

			// The base validation runs only after both risk-specific rules pass.
			return base.ValidateSave(data);
		}
	}
}
