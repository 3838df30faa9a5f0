/*
 * Create, read, update and delete service for contact persons stored in _rtblPeople, with filtered
 * reads going through ADataFilterService against _AS_PeopleLink. Create validates the names and
 * description, runs _AS_AddUpdateContactPerson, copies back the returned id and then saves the
 * user-defined fields with SaveUdfs. Update only sets the id before reusing Create, so both paths
 * run the same procedure. Delete checks that the person exists and is not used by any incident
 * before running _rspDeletePerson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Services.ContactPerson
{
    public abstract class BaseEvolutionContactPersonService : BaseEvolutionService, IBaseService<EvolutionContactPerson>
    {
        public EvolutionContactPerson Get(long id)
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblPeople WHERE idPeople = @id", 
                new Dictionary<string, dynamic> { {"@id", id } });

            // A missing id throws EvolutionLibraryNotFoundException; Delete relies on this to stop
            // before any delete runs.
            if (result.Rows.Count == 0)
                throw new EvolutionLibraryNotFoundException("Contact Person", id);

            return result.Rows[0]?.MapTo<EvolutionContactPerson>();
        }
        public IEnumerable<EvolutionContactPerson> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblPeople");

            return result.MapTo<EvolutionContactPerson>();
        }
        public IEnumerable<EvolutionContactPerson> Get(string filter)
        {
            var tableFilter = new ADataFilterService();

            try
            {
                // Filtering runs against _AS_PeopleLink, not _rtblPeople, so the results are
                // mapped from that source's columns.
                var result = tableFilter.GetResultByFilter(filter, "_AS_PeopleLink", EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionContactPerson>();
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error during loading contact persons", ex);
            }
        }

        public EvolutionContactPerson Create(EvolutionContactPerson model)
        {
            /* Validation */
            var validationErrors = new List<string>();
            // All three checks run before anything is thrown, so one
            // EvolutionLibraryValidationException lists every gap; for example, a model with only
            // cDescription filled reports both the first and the last name.
            if (string.IsNullOrWhiteSpace(model.cFirstName))
                validationErrors.Add("First name has not been filled in.");
            if (string.IsNullOrWhiteSpace(model.cLastName))
                validationErrors.Add("Last name has not been filled in.");
            if (string.IsNullOrWhiteSpace(model.cDescription))
                validationErrors.Add("Description has not been filled in.");
            if (validationErrors.Any())
                throw new EvolutionLibraryValidationException(validationErrors.ToArray());

            try
            {
                // idPeople is sent as it is, either a new model's default zero or the id set by
                // Update, and the procedure's scalar result is read back as the id.
                var idPeople = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<object>(
                    @"EXECUTE _AS_AddUpdateContactPerson
								@idPeople,
								@cAddress,
								@dBirthDate,
								@cDescription,
								@cEmail,
								@cTelFax,
								@cFirstName,
								@cDisplayName,
								@cInitials,
								@cLastName,
								@cPostalAddress,
								@cTelHome,
								@cTelMobile,
								@cTelWork,
								@cTitle,
								@cWebPage
					",
                    new Dictionary<string, dynamic>
                    {
                        {"@idPeople", model.idPeople},
                        {"@cAddress", model.cAddress},
                        {"@dBirthDate", model.dBirthDate},
                        {"@cDescription", model.cDescription},
                        {"@cEmail", model.cEmail},
                        {"@cTelFax", model.cTelFax},
                        {"@cFirstName", model.cFirstName},
                        {"@cDisplayName", model.cDisplayName},
                        {"@cInitials", model.cInitials},
                        {"@cLastName", model.cLastName},
                        {"@cPostalAddress", model.cPostalAddress},
                        {"@cTelHome", model.cTelHome},
                        {"@cTelMobile", model.cTelMobile},
                        {"@cTelWork", model.cTelWork},
                        {"@cTitle", model.cTitle},
                        {"@cWebPage", model.cWebPage}
                    });

                // A null result leaves idPeople unchanged; otherwise the result's text is parsed
                // as an int, so a value outside the int range throws and is wrapped below.
                if (idPeople != null)
                    model.idPeople = int.Parse(idPeople.ToString());

                // This runs after the id is copied back, so SaveUdfs sees the saved person's id.
                SaveUdfs(model);
            }
            catch (Exception ex)
            {
                // A failure in the procedure, the id parsing or the UDF save surfaces as
                // EvolutionLibraryException with the cause inside; validation errors are thrown
                // earlier and are not wrapped.
                throw new EvolutionLibraryException("Error creating Contact Person", ex);
            }

            return model;
        }

        public EvolutionContactPerson Update(long id, EvolutionContactPerson model)
        {
            // The id argument overrides any id already in the model before the shared save path
            // runs.
            model.idPeople = id;
            return Create(model);
        }

        public long Delete(long id)
        {
            var existingPerson = Get(id);
            // A person referenced by any row in _rtblIncidents is refused: for example, a count of
            // 1 makes isInUse true and nothing is deleted.
            var isInUse = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>("select COUNT(*) from _rtblIncidents where iPersonID = @id",
                new Dictionary<string, dynamic> {{"@id", id}}) > 0;
            if (isInUse)
            {
                throw new EvolutionLibraryException("The person you are trying to remove is in use.");
            }

            EvolutionCoreProvider.CoreFetcher().Database.Run(
                "EXECUTE [dbo].[_rspDeletePerson] @PeopleID", 
                new Dictionary<string, dynamic> {{"@PeopleID", id}});

            // Returns the id of the record fetched before deletion rather than the argument
            // itself.
            return existingPerson.idPeople;
        }
    }
}
