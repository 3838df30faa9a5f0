namespace EvolutionLibrary._7._00.Services.Warehouse
{
    using EvolutionLibrary.Contracts.Services.Warehouse;

    /// <summary>
    /// Inherits every member of the base warehouse service unchanged.
    /// </summary>
    public class WarehouseService : BaseEvolutionWarehouseService
    {
    }
}
