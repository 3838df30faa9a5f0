/*
 * Inherits every member of the base contact person service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.ContactPerson
{
    using EvolutionLibrary.Contracts.Services.ContactPerson;

    public class ContactPersonService : BaseEvolutionContactPersonService
    {
    }
}
