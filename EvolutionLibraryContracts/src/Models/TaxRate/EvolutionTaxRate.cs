/*
 * Plain record of one tax rate: its id, code, description and the rate held as a decimal.
 */
using System;

namespace EvolutionLibrary.Contracts.Models.TaxRate
{
    [Serializable()]
    public class EvolutionTaxRate
    {
        public string IdTaxRate { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal TaxRate { get; set; }
    }
}
