/*
 * Records default segment keys for one object, identified by table name and id, under a segment
 * and a SCOA version. The key path is stored in Keys as text joined with slashes and is read as an
 * array through SegmentKeys. LastKey gives the final element, and the write-only AccountNumber
 * setter fills the path from an account number. SCOA and Segment load their records on demand and
 * cache them, reloading when the matching id changes. Validate flags a row whose version, segment,
 * keys, object id and table name all match an existing row.
 */
using System;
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
    public class SegmentDefault : DataAwareObject, IValidatableObject
    {
        public SegmentDefault() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public SegmentDefault(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// A key containing '/' would be split into several keys when read back; for example,
        /// ["a","b","c"] is stored as "a/b/c".
        /// </summary>
        public const char KEY_SEPERATOR = '/';

        public long SegmentId { get; set; }

        public int SCOAVersion { get; set; }

        public string ObjectTableName { get; set; }

        public long ObjectId { get; set; }

        [IgnoreProperty]
        public string[] SegmentKeys
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Keys))
                {
                    return new string[0];
                }

                return Keys.Split(KEY_SEPERATOR);
            }
            set
            {
                if (value != null)
                {
                    Keys = string.Join(KEY_SEPERATOR.ToString(), value);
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
        public string LastKey
        {
            get
            {
                // Null when there are no keys.
                return SegmentKeys.LastOrDefault();
            }
        }

        [JsonIgnore]
        private ScoaVersions scoa;

        [IgnoreProperty, JsonIgnore]
        public ScoaVersions SCOA
        {
            get
            {
                if (SCOAVersion <= 0 || (scoa != null && scoa.InternalVersion == SCOAVersion))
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

        [JsonIgnore]
        private SegmentModel segment;

        [IgnoreProperty, JsonIgnore]
        public SegmentModel Segment
        {
            get
            {
                // A SegmentId of 0 or less returns the cached field, possibly null. Otherwise,
                // when the id does not match the cache, a new SegmentModel is loaded together with
                // its segment keys.
                if (SegmentId <= 0 || (segment != null && segment.ID == SegmentId))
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
                // Assigning null sets SegmentId to 0.
                SegmentId = value?.ID ?? 0;
                segment = value;
            }
        }

        [IgnoreProperty]
        public string AccountNumber
        {
            set
            {
                // Blank values are ignored; SCOAVersion must be set first, because the lookup uses
                // it.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    SegmentKeys = new DefaultsHelper(LinkedLordenixCore).GetSegmentTreeForAccountNumber(SCOAVersion, value);
                }
            }
        }
        
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // All five columns must match for a duplicate. Keys are compared as the joined string,
            // so order matters: "a/b" and "b/a" are different.
            var duplicateFound = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(@"SELECT COUNT(*) FROM " + TableName + @" WHERE SCOAVersion = @SCOAVersion AND SegmentId = @SegmentId AND Keys = @Keys AND ObjectId = @ObjectId AND ObjectTableName = @ObjectTableName", new Dictionary<string, object>
            {
                { "SCOAVersion", SCOAVersion },
                { "SegmentId", SegmentId },
                { "Keys", Keys },
                { "ObjectId", ObjectId },
                { "ObjectTableName", ObjectTableName }
            }) > 0;

            if (duplicateFound)
            {
                yield return new ValidationResult("A SegmentDefault with these keys already exists.");
            }
        }
    }
}
