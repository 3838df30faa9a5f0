/*
 * Data-aware comment that points at another object by that object's short type name and id, and
 * offers list, single-item, create and update operations for API controllers. The owner's type is
 * set through the write-only ObjectType, which keeps only Type.Name. Display names come from the
 * replaceable static GetDisplayName delegate; it returns null until assigned, so DisplayName is an
 * empty string by default. The parameterless constructor takes its core from
 * ModelCoreProviderHelper.CoreFetcher.
 */
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorviVan.Models
{
    public class Comment : DataAwareObject, IApiControllable<Comment>
    {
        public long UserId { get; set; }
        public string Text { get; set; }
        [JsonIgnore]
        public long ObjectId { get; set; }
        [JsonIgnore]
        public string Type { get; private set; }
        [JsonIgnore]
        public bool IsDeleted { get; set; }

        [IgnoreProperty]
        public string DisplayName { get { return GetDisplayName(UserId) ?? ""; } }

        public static Func<long, string> GetDisplayName { get; set; } = (userId) => null;

        public DateTime Date { get; set; }

        [IgnoreProperty]
        [JsonIgnore]
        public Type ObjectType
        {
            set
            {
                Type = value.Name;
            }
        }

        public Comment(Lordenix.LordenixCore lordenixCore) : base(lordenixCore) { }
        public Comment() : this(ModelCoreProviderHelper.CoreFetcher()) { }
        public IEnumerable<Comment> Get()
        {
            return new Comment().GetList<Comment>();
        }

        public Comment Get(long id)
        {
            return new Comment().GetList<Comment>(new Dictionary<string, object>() { { "id", id } }).FirstOrDefault();
        }

        public void Post()
        {
            Save(false);
        }

        public void Put(long id, Comment newItem)
        {
            this.internalID = id;
            Save(false);
        }
    }
}
