/*
 * Two binding lists that report item properties for data binding. When the list has items, both
 * take the properties from the runtime type of the first item, which exposes members declared on
 * derived types. An empty list falls back to the declared element type. The list name is always
 * the element type's name.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Lordenix.DataAwareObject
{
    /// <summary>
    /// BindingList which supports data binding through the properties of its items
    /// </summary>
    public class DataAwareCollection<T> : BindingList<T>, ITypedList where T : IDataAwareObject
    {
        public DataAwareCollection()
            : this(new List<T>())
        {
        }

        /// <summary>
        /// BindingList wraps the given list instead of copying it, so changes made through either
        /// reference are visible through both.
        /// </summary>
        public DataAwareCollection(IList<T> list)
            : base(list)
        {
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (Items != null && Items.Count > 0)
            {
                return TypeDescriptor.GetProperties(Items[0].GetType());
            }

            return TypeDescriptor.GetProperties(typeof(T));
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }
    }

    /// <summary>
    /// BindingList which supports data binding through the properties of its items
    /// </summary>
    public class DataAwareCollectionGuid<T> : BindingList<T>, ITypedList where T : DataAwareObjectGuid
    {
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (Items != null && Items.Count > 0)
            {
                return TypeDescriptor.GetProperties(Items[0].GetType());
            }

            return TypeDescriptor.GetProperties(typeof(T));
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }
    }
}
