/*
 * Stores a default keyed by SCOA version, reporting category and account type, together with two
 * key lists encoded as JSON text. SegmentKeys and EvolutionSegmentKeys are typed views over the
 * Keys and EvolutionKeys string columns: they serialise on set and deserialise on get. The
 * write-only AccountNumbers setter fills SegmentKeys by turning each account number into a segment
 * tree. Validate rejects another row for the same version that shares either the reporting
 * category or the account type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Helpers;
using Newtonsoft.Json;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class CategoryDefault : DataAwareObject, IValidatableObject
    {
        public CategoryDefault() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public CategoryDefault(LordenixCore core) : base(core)
        {
        }

        public int SCOAVersion { get; set; }

        public long ReportingCategoryId { get; set; }

        public long AccountTypeId { get; set; }

        [IgnoreProperty]
        public string[][] SegmentKeys
        {
            get
            {
                // A blank column reads back as an empty array, not null, so callers can loop over
                // the result without a null check.
                if (string.IsNullOrWhiteSpace(Keys))
                {
                    return new string[0][];
                }

                // Each get deserialises afresh, so changing an element of the returned array
                // leaves Keys unchanged; assign the whole array back instead.
                return JsonConvert.DeserializeObject<string[][]>(Keys);
            }
            set
            {
                if (value != null)
                {
                    Keys = JsonConvert.SerializeObject(value);
                }
                else
                {
                    // Null clears Keys to an empty string, which reads back as an empty array.
                    Keys = string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string Keys { get; set; }

        [IgnoreProperty]
        public long[] EvolutionSegmentKeys
        {
            get
            {
                // As with SegmentKeys, a blank column gives an empty array, and changes to the
                // returned array are not stored until it is assigned back.
                if(string.IsNullOrWhiteSpace(EvolutionKeys))
                {
                    return new long[0];
                }

                return JsonConvert.DeserializeObject<long[]>(EvolutionKeys);
            }
            set
            {
                if (value != null)
                {
                    EvolutionKeys = JsonConvert.SerializeObject(value);
                }
                else
                {
                    EvolutionKeys = string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string EvolutionKeys { get; set; }
        
        [IgnoreProperty]
        public string[] AccountNumbers
        {
            // SCOAVersion must be set before this setter runs, because each lookup uses it; null
            // is ignored and leaves SegmentKeys unchanged.
            set
            {
                if (value != null)
                {
                    var listOfLists = new List<string[]>();
                    foreach (var accNumber in value)
                    {
                        var helper = new DefaultsHelper(LinkedLordenixCore);
                        var segments = helper.GetSegmentTreeForAccountNumber(SCOAVersion, accNumber);
                        listOfLists.Add(segments);
                    }

                    // Replaces all existing keys with one segment tree per account number, in
                    // input order.
                    SegmentKeys = listOfLists.ToArray();
                }
            }
        }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Counts other rows (ID <> @ID) for this version that match either id. Because of the
            // OR, reusing only the category or only the type already counts as a duplicate. For
            // example, a stored row with version 1, category 5 and type 9 blocks a new row with
            // version 1, category 5 and type 7.
            string query = @"SELECT COUNT(*) FROM " + TableName + @" WHERE SCOAVersion = @SCOAVersion AND (ReportingCategoryId = @ReportingCategoryId OR AccountTypeId = @AccountTypeId) AND ID <> @ID";
            var report = LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, object>
            {
                { "SCOAVersion", SCOAVersion },
                { "ReportingCategoryId", ReportingCategoryId },
                { "AccountTypeId", AccountTypeId },
                { "ID", ID }
            });

            if (report > 0)
            {
                yield return new ValidationResult("A Category Default with these categories already exists.");
            }
        }
    }
}
