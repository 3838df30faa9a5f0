/*
 * Inherits every member of the base project service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.Project
{
    using EvolutionLibrary.Contracts.Services.Project;

    public class ProjectService : BaseEvolutionProjectService
    {
    }
}
