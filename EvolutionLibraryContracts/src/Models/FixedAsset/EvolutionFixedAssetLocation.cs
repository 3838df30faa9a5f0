/*
 * Maps a fixed asset location to _btblFALocation, with IdLocationNo as the single key.
 */
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.FixedAsset
{
	/// <summary>
	/// Evolution Fixed asset location.
	/// </summary>
	public class EvolutionFixedAssetLocation : BaseEvolutionModel
	{
		public override string TableName => "_btblFALocation";

		/// <summary>
		/// The key text is the literal "idLocationNo" with a lowercase first letter, not nameof, so
		/// it differs in case from the property name.
		/// </summary>
		public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
		{
			{ "idLocationNo", IdLocationNo }
		};

		public long IdLocationNo {get;set;}

		public string CLocationCode {get;set;}

		public string CLocationDesc {get;set;}
	}
}
