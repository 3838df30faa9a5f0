using System;
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.FixedAsset
{
    /// <summary>
	/// Evolution Fixed Asset Type model
	/// </summary>
    public class EvolutionFixedAssetType : BaseEvolutionModel
	{

		/// <summary>
		/// Table name of the fixed asset type in the Evolution database.
		/// </summary>
		public override string TableName => "_btblFAAssetType";

		/// <summary>
		/// Primary Keys for the fixed asset type.
		/// </summary>
		public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
		{
			{ "idAssetTypeNo", IdAssetTypeNo }
		};

		/// <summary>
		/// Asset type identifier.
		/// </summary>
		public long IdAssetTypeNo {get;set;}

		/// <summary>
		/// Asset type code.
		/// </summary>
		public string CAssetTypeCode {get;set;}

		/// <summary>
		/// Asset type description.
		/// </summary>
		public string CAssetTypeDesc {get;set;}
	}
}
