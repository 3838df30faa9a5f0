/*
 * Keeps a user's grid layouts as one JSON string. The Grids property serializes a private
 * name-to-layout dictionary, and GridDictionary gives a dictionary view of the same data.
 */
using Lordenix.DataAwareObject;
using DocumentFormat.OpenXml.Office2013.Excel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BudgetModule.BLL.Models
{
	public class DataGridLayoutModel : DataAwareObject
	{
		public DataGridLayoutModel() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
		{
		}
		public DataGridLayoutModel(Lordenix.LordenixCore core) : base(core)
		{
		}
		private Dictionary<string, string> _grids = new Dictionary<string, string>();
		public long UserID { get; set; }
		public string Grids
		{
			get
			{
				return JsonConvert.SerializeObject(_grids);
			}
			set
			{
				// Replaces the whole dictionary, so a later get of Grids or GridDictionary
				// reflects only this JSON.
				_grids = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
			}
		}

		[NotSaved]
		[JsonIgnore]
		public Dictionary<string, string> GridDictionary
		{
			get
			{
				// Round-trips through Grids, so each read returns a new dictionary, and changing
				// it does not change the stored layouts.
				return JsonConvert.DeserializeObject<Dictionary<string, string>>(Grids);
			}
			set
			{
				_grids = value;
			}

		}
	}
}
