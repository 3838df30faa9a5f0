/*
 * Links a segment to an evolution segment under a SCOA version, with a set of key paths stored as
 * JSON text in Keys. SCOA and Segment load their records on demand and cache them. SegmentKeys and
 * the write-only AccountNumbers setter manage the key paths, and SegmentLastKeys yields the last
 * key of each path. Validate checks that the version and evolution segment ids are set, that no
 * other row repeats the same version, segment and evolution segment, and that no other row's Keys
 * text contains any of this link's last keys.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using Lordenix;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Helpers;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class SegmentLink : DataAwareObject, IValidatableObject
    {
        public SegmentLink() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public SegmentLink(LordenixCore core) : base(core)
        {
        }

        public int SCOAVersion { get; set; }

        [JsonIgnore]
        private ScoaVersions scoa;

        [IgnoreProperty, JsonIgnore]
        public ScoaVersions SCOA
        {
            get
            {
                // A version of 0 or less returns the cached field, possibly null; a cached record
                // for a different version is replaced by a fresh lookup.
                if(SCOAVersion <= 0 || (scoa != null && scoa.InternalVersion == SCOAVersion))
                {
                    return scoa;
                }

                scoa = new ScoaDatabaseHelper(LinkedLordenixCore).GetScoaVersionByInternalVersion(SCOAVersion);
                return scoa;
            }
            set
            {
                SCOAVersion = value?.InternalVersion ?? 0;
                scoa = value;
            }
        }

        public long EvolutionSegmentId { get; set; }

        [JsonIgnore]
        private SegmentModel segment;

        [IgnoreProperty, JsonIgnore]
        public SegmentModel Segment
        {
            get
            {
                // Same caching rule as SCOA, keyed on SegmentId; a reload also loads the segment's
                // keys.
                if(SegmentId <= 0 || (segment != null && segment.ID == SegmentId))
                {
                    return segment;
                }

                segment = new SegmentModel(LinkedLordenixCore);
                segment.Load(SegmentId);
                segment.LoadSegmentKeys();

                return segment;
            }
            set
            {
                SegmentId = value?.ID ?? 0;
                segment = value;
            }
        }

        public long SegmentId { get; set; }
        
        [IgnoreProperty]
        public string[][] SegmentKeys
        {
            get
            {
                if(string.IsNullOrWhiteSpace(Keys))
                {
                    return new string[0][];
                }

                // Each get deserialises afresh; assign a whole new array to change the stored
                // keys.
                return JsonConvert.DeserializeObject<string[][]>(Keys);
            }
            set
            {
                if(value != null)
                {
                    Keys = JsonConvert.SerializeObject(value);
                }
                else
                {
                    Keys = string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string Keys { get; set; }

        [IgnoreProperty]
        public IEnumerable<string> SegmentLastKeys
        {
            get
            {
                // Each read of this property deserialises Keys again, and Validate reads it once
                // per loop pass. For example, [["a","b"],["c"]] yields "b" and "c".
                return SegmentKeys.Select(keys => {
                    return keys.LastOrDefault();
                });
            }
        }

        [IgnoreProperty]
        public string[] AccountNumbers
        {
            // SCOAVersion must be set first, because each lookup uses it; null leaves the keys
            // unchanged, and any other value replaces them with one tree per account number.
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

                    SegmentKeys = listOfLists.ToArray();
                }
            }
        }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Checking continues after each failure, so several messages can be returned together.
            if(SCOAVersion <= 0)
            {
                yield return new ValidationResult("No SCOA Version identifier was specified.");
            }

            if (EvolutionSegmentId <= 0)
            {
                yield return new ValidationResult("No MSC identifier was specified.");
            }

            // ID <> @ID keeps this row from counting as its own duplicate.
            var duplicateFound = LinkedLordenixCore.Database.RunScalar<int>(@"SELECT COUNT(*) FROM " + TableName + @" WHERE SCOAVersion = @SCOAVersion AND 
					SegmentId = @SegmentId AND 
					EvolutionSegmentId = @EvolutionSegmentId AND
					ID <> @ID", new Dictionary<string, object>
                {
                    { "SCOAVersion", SCOAVersion },
                    { "SegmentId", SegmentId },
                    { "EvolutionSegmentId", EvolutionSegmentId },
                    { "ID", ID }
                }) > 0;

            if (duplicateFound)
            {
                yield return new ValidationResult("A SegmentLink for this Scoa Version and MSC already exists.");
            }

            //If any of the existing segments are already linked to a Account
            var parameters = new Dictionary<string, object>() {
                { "ID", ID }
            };
            var conditions = new List<string>();
            var conditionBuilder = new StringBuilder();
            // Builds one LIKE condition per last key, with the key wrapped in % so that it matches
            // anywhere in another row's JSON Keys text. For example, last keys k1 and k2 give
            // "Keys LIKE @Guid0 OR Keys LIKE @Guid1" with the values %k1% and %k2%.
            var count = SegmentLastKeys.Count();
            for (int i = 0; i < count; i++)
            {
                

                var paramName = $"@Guid{i}";
                conditions.Add(paramName);
                parameters.Add(paramName, $"%{SegmentLastKeys.ElementAt(i)}%");
                conditionBuilder.Append($" Keys LIKE {paramName}");

                // Puts OR between conditions but not after the last one.
                if (i + 1 != count)
                {
                    conditionBuilder.Append(" OR ");
                }
            }

            // With no keys the condition would be empty and the SQL malformed, so the query runs
            // only when there is at least one key.
            if (count > 0)
            {
                var result = LinkedLordenixCore.Database.RunScalar<long>($@"SELECT COUNT(*) FROM " + TableName + @" WHERE ID <> @ID AND (" + conditionBuilder.ToString() + @")", parameters);
                if (result > 0)
                {
                    yield return new ValidationResult("Function(s) already linked to MSC.");
                }
            }
        }
    }
}
