/*
 * Inherits every member of the base branch service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.Branch
{
    using EvolutionLibrary.Contracts.Services.Branch;

    public class BranchService : BaseEvolutionBranchService
    {
    }
}
