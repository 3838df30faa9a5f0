/*
 * Maps a fixed asset row to _btblFAAsset. PrimaryKeys builds a new one-entry dictionary keyed
 * "IdAssetNo" from the current IdAssetNo value each time it is read.
 */
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.FixedAsset
{
	/// <summary>
	/// Evolution Fixed Asset model
	/// </summary>
	public class EvolutionFixedAsset : BaseEvolutionModel
	{
		public override string TableName => "_btblFAAsset";

		public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
		{
			{ nameof(IdAssetNo), IdAssetNo }
		};

		public long IdAssetNo {get;set;}

		public string CAssetCode {get;set;}

		public string CAssetDesc {get;set;}

		public long IAssetTypeNo {get;set;}

		/// <summary>
		/// A long, like IdLocationNo in EvolutionFixedAssetLocation.
		/// </summary>
		public long ILocationNo {get;set;}

		public string CBarCode {get;set;}
		/// <summary>
		/// Asset condition
		/// </summary>
		public string UcFACondition {get;set;}
	}
}
