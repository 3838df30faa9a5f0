namespace EvolutionLibrary._7._00.Services.UnitOfMeasure
{
    using EvolutionLibrary.Contracts.Services.UnitOfMeasure;

    /// <summary>
    /// Inherits every member of the base unit of measure service unchanged.
    /// </summary>
    public class UnitOfMeasureService : BaseEvolutionUnitOfMeasureService
    {
    }
}
