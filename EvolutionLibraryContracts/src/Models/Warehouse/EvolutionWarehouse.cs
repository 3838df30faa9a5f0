/*
 * Model of one WhseMst row keyed by WhseLink. It derives from BaseEvolutionModel for its table and
 * key metadata but does not implement the user-defined field interface.
 */
using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Models.Warehouse
{
    [Serializable()]
    public class EvolutionWarehouse : BaseEvolutionModel
    {
        public override string TableName => "WhseMst";

        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object> { { "WhseLink", WhseLink } };

        public long WhseLink { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string KnownAs { get; set; }
        public bool DefaultWhse { get; set; }

    }
}
