/*
 * Plain record of one unit of measure: an integer id, a code and a description.
 */
using System;

namespace EvolutionLibrary.Contracts.Models.UnitOfMeasure
{
    [Serializable()]
    public class EvolutionUnitOfMeasure
    {
        public int IdUnits { get; set; }
        public string CUnitCode { get; set; }
        public string CUnitDescription { get; set; }
    }
}
