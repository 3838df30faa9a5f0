/*
 * Defines the named task type stored in _as_TM_TaskType, with the same API entry points as ATask.
 * Get builds a fresh instance to run the query, Post saves the receiver, and Put stamps the given
 * id onto newItem before saving it. ATask validation and the name-based AddTask overload both look
 * up types through this class.
 */
using System.Collections.Generic;

using Lordenix.DataAwareObject;
using Lordenix;
using ElriDex.Models;

using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace TaskModule.BLL.Models
{
    [TableName("_as_TM_TaskType")]
    public class ATaskType : DataAwareObject, IApiControllable<ATaskType>
    {
        public ATaskType() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ATaskType(LordenixCore lordenixCore) : base(lordenixCore) { }

        public string Name { get; set; }

        //IApiControllable
        public IEnumerable<ATaskType> Get()
        {
            return new ATaskType().GetList<ATaskType>();
        }

        public ATaskType Get(long id)
        {
            return new ATaskType().LoadById(id);
        }

        public void Post()
        {
            Save();
        }

        public void Put(long id, ATaskType newItem)
        {
            newItem.internalID = id;
            newItem.Save();
        }
    
    }
}
