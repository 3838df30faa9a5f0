using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;

namespace Lordenix.Helpers
{
    public static class DataAwareObjectHelper
    {
        /// <summary>
        /// Fills data aware object with database data by id
        /// </summary>
        /// <typeparam name="T">type of the data aware object</typeparam>
        /// <param name="lordenixCore">lordenix core reference</param>
        /// <param name="id">id for the database loading</param>
        /// <returns>data aware object filled with database data</returns>
        public static T LoadById<T>(LordenixCore lordenixCore, long id) where T : DataAwareObject.DataAwareObject, new()
        {
            // Instance is created first only to read its TableName.
            T item = new T();

            ConstructedQuery selectQuery = lordenixCore.Database.CreateSelectQuery(item.TableName,
                new Dictionary<string, object> { { "ID", id } });

            DataTable dt = lordenixCore.Database.FillTable(selectQuery);

            // Null when no row matches; with several rows only the first is loaded.
            if (dt.Rows.Count == 0)
            {
                return null;
            }

            item.LoadFromDataRow(dt.Rows[0]);

            return item;
        }

        /// <summary>
        /// Fills data aware object with database data by id
        /// </summary>
        /// <typeparam name="T">type of the data aware object</typeparam>
        /// <param name="lordenixCore">lordenix core reference</param>
        /// <param name="id">id for the database loading</param>
        /// <returns>data aware object filled with database data</returns>
        public static T LoadById<T>(LordenixCore lordenixCore, Guid id) where T : DataAwareObject.DataAwareObjectGuid, new()
        {
            T item = new T();

            // The Guid is passed in its hyphenated string form.
            ConstructedQuery selectQuery = lordenixCore.Database.CreateSelectQuery(item.TableName,
                new Dictionary<string, object> { { "ID", id.ToString() } });

            DataTable dt = lordenixCore.Database.FillTable(selectQuery);

            if (dt.Rows.Count == 0)
            {
                return null;
            }

            item.LoadFromDataRow(dt.Rows[0]);

            return item;
        }

        /// <summary>
        /// Gets a list of data aware objects from data table
        /// </summary>
        /// <typeparam name="T">Type of data aware object</typeparam>
        /// <param name="dt">data table</param>
        public static List<T> DataTableToList<T>(this DataTable dt) where T : DataAwareObject.DataAwareObject, new()
        {
            // Never returns null; a null or empty table gives an empty list.
            if (dt == null || dt.Rows.Count == 0)
            {
                return new List<T>();
            }

            var list = new List<T>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                list.Add(new T());
                // Relies on list and row indices staying aligned.
                list[i].LoadFromDataRow(dt.Rows[i]);
            }

            return list;
        }

        /// <summary>
        /// Compares if data in data aware objects is equal
        /// </summary>
        /// <param name="object1">data aware object 1</param>
        /// <param name="object2">data aware object 2</param>
        /// <param name="ignoreProperties">properties that should be ignored</param>
        /// <returns>true if data is equal</returns>
        public static bool CompareDataIfEqual(DataAwareObject.DataAwareObject object1, DataAwareObject.DataAwareObject object2, IEnumerable<string> ignoreProperties = null)
        {
            // Exact runtime types must match, so a derived instance never equals its base. Null
            // arguments throw.
            if (object1.GetType() != object2.GetType())
            {
                return false;
            }

            if (object1.ID != object2.ID)
            {
                return false;
            }

            var properties = object1.GetProperties();

            foreach (var property in properties)
            {
                // Ignored names are matched case-sensitively; a null list compares every property.
                if (ignoreProperties == null || !ignoreProperties.Contains(property.Info.Name))
                {
                    object data1 = property.Info.GetValue(object1);
                    object data2 = property.Info.GetValue(object2);

                    // Only non-nullable DateTime properties are normalised; DateTime? values are
                    // compared as-is.
                    if (property.Info.PropertyType == typeof(DateTime))
                    {
                        data1 = GetCorrectDate((DateTime)data1, property);
                        data2 = GetCorrectDate((DateTime)data2, property);
                    }

                    // Static Equals handles nulls and compares boxed values by value.
                    if (!Equals(data1, data2))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Drops ticks below a millisecond and the Kind, e.g. 10:15:30.1234567 becomes
        /// 10:15:30.123.
        /// </summary>
        public static DateTime GetCorrectDate(DateTime date, PropertyData propertyData)
        {
            var compareDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second,
                date.Millisecond);

            // both cant be true at the same time
            if ((propertyData.IsDate && propertyData.IsTime) || (!propertyData.IsDate && !propertyData.IsTime))
            {
                return compareDate;
            }

            if (propertyData.IsDate)
            {
                // Date-only: time of day becomes midnight, so only the calendar day is compared.
                return new DateTime(date.Year, date.Month, date.Day);
            }

            if (propertyData.IsTime)
            {
                // Time-only: moved onto day 1 of year 1, so only the time of day is compared.
                return new DateTime(1, 1, 1, date.Hour, date.Minute, date.Second, date.Millisecond);
            }

            return compareDate;
        }
    }
}
