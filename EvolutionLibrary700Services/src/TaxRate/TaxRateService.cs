namespace EvolutionLibrary._7._00.Services.TaxRate
{
    using EvolutionLibrary.Contracts.Services.TaxRate;

    /// <summary>
    /// Inherits every member of the base tax rate service unchanged.
    /// </summary>
    public class TaxRateService : BaseEvolutionTaxRateService
    {
    }
}
