/*
 * Extension helpers for data-aware objects: finding their subclasses by reflection, loading a row
 * by long or Guid ID, copying editable properties, validating, checking a column's stored value or
 * uniqueness, and batch-loading related objects. The database helpers go through
 * dao.LinkedLordenixCore.Database, so that core must be set before any call. The load methods fill
 * the passed instance from the first matching row via LoadFromDataRow and return it, or return
 * null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;

namespace Lordenix.Helpers.Extentions
{
  public static class DataAwareExtensions
  {
    /// <summary>
    /// Returns the single generic argument of type, e.g. List&lt;Order&gt; gives Order; a null
    /// type, a non-generic type, or one with two or more arguments such as Dictionary&lt;long,
    /// Order&gt; gives null.
    /// </summary>
    public static Type GetDataAwareCollectionType(this Type type)
    {
      Type collectionType = null;
      Type[] types = null;
      if (type != null)
      {
        types = type.GetGenericArguments();
      }

      if (types != null && types.Count() == 1)
      {
        collectionType = types.FirstOrDefault();
      }
      return collectionType;
    }

    /// <summary>
    /// The name test is case-sensitive and matches anywhere in the name, so "System.Data" is
    /// skipped while the assembly named just "System" is scanned.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:ModifyThisMethodTo2.0SyntaxThatCatchesOnlySpecificExceptions", Justification = "Spamm ruining errors is the only reason I disable this")]
    public static List<Type> GetDataAwareObjectTypes()
    {
      var dataAwareObjectTypes = new List<Type>();
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (!assembly.GetName().Name.Contains("System.") &&
            !assembly.GetName().Name.Contains("DotNet") &&
            !assembly.GetName().Name.Contains("DevExpress") &&
            !assembly.GetName().Name.Contains("Westwind")
            )
        {
          {
            dataAwareObjectTypes.AddRange(GetDataAwareObjectsTypesSafely(assembly));
          }
        }
      }
      return dataAwareObjectTypes;
    }

    /// <summary>
    /// GetTypes is eager, so its ReflectionTypeLoadException is raised inside the try; IsSubclassOf
    /// counts indirect subclasses but not DataAwareObject itself.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [SuppressMessage("Microsoft.Design", "CA1031:ModifyThisMethodTo2.0SyntaxThatCatchesOnlySpecificExceptions", Justification = "Spamm ruining errors is the only reason I disable this")]
    private static IEnumerable<Type> GetDataAwareObjectsTypesSafely(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes().Where(a => a.IsSubclassOf(typeof(DataAwareObject.DataAwareObject)));
      }
      catch (ReflectionTypeLoadException e)
      {
        // After a partial load failure the loadable subclasses of DataAwareObject come back.
        return e.Types.Where(x => x != null && x.IsSubclassOf(typeof(DataAwareObject.DataAwareObject)));
      }
    }

    /// <summary>
    /// An id of zero or less returns dao untouched with no query; otherwise the row with that ID is
    /// loaded into dao, which is returned, or default(T), null under the class constraint, when no
    /// row exists.
    /// </summary>
    public static T LoadById<T>(this T dao, long id) where T : class, IDataAwareObject
    {
      if (id <= 0)
      {
        return dao;
      }

      ConstructedQuery query = dao.LinkedLordenixCore.Database.CreateSelectQuery(dao.TableName, new Dictionary<string, object>
        {
          { "ID", id }
        });

      DataTable dt = dao.LinkedLordenixCore.Database.FillTable(query);
      if (dt.Rows.Count == 0)
      {
        return default(T);
      }
      dao.LoadFromDataRow(dt.Rows[0], true);
      return dao;
    }

    /// <summary>
    /// Same rules as the synchronous overload; ConfigureAwait(false) lets LoadFromDataRow and the
    /// return run off the caller's synchronization context, which matters if the caller then
    /// touches UI controls.
    /// </summary>
    public static async Task<T> LoadByIdAsync<T>(this T dao, long id) where T : class, IDataAwareObject
    {
      if (id <= 0)
      {
        return dao;
      }

      ConstructedQuery query = dao.LinkedLordenixCore.Database.CreateSelectQuery(dao.TableName, new Dictionary<string, object>
      {
        { "ID", id }
      });

      DataTable dt = await dao.LinkedLordenixCore.Database.FillTableAsync(query).ConfigureAwait(false);
      if (dt.Rows.Count == 0)
      {
        return null;
      }
      dao.LoadFromDataRow(dt.Rows[0], true);
      return dao;
    }

    /// <summary>
    /// Unlike the long overload there is no guard value: Guid.Empty is queried like any other id,
    /// which is sent in its string form.
    /// </summary>
    public static T LoadById<T>(this T dao, Guid id) where T : DataAwareObjectGuid
    {
      ConstructedQuery query = dao.LinkedLordenixCore.Database.CreateSelectQuery(dao.TableName, new Dictionary<string, object>
        {
          { "ID", id.ToString() }
        });

      DataTable dt = dao.LinkedLordenixCore.Database.FillTable(query);
      if (dt.Rows.Count == 0)
      {
        return default(T);
      }
      dao.LoadFromDataRow(dt.Rows[0], true);
      return dao;
    }

    public static async Task<T> LoadByIdAsync<T>(this T dao, Guid id) where T : DataAwareObjectGuid
    {
      ConstructedQuery query = dao.LinkedLordenixCore.Database.CreateSelectQuery(dao.TableName, new Dictionary<string, object>
      {
        { "ID", id.ToString() }
      });

      DataTable dt = await dao.LinkedLordenixCore.Database.FillTableAsync(query).ConfigureAwait(false);
      if (dt.Rows.Count == 0)
      {
        return null;
      }
      dao.LoadFromDataRow(dt.Rows[0], true);
      return dao;
    }

    ///<summary>
    /// Method to update the object's data using another object of the same type.
    /// Read and write properties which are not ignored in the database will be copied.
    /// The properties 'ID' and 'CreatedOnDate' are automatically excluded.
    /// Add properties you want to exclude via the 'exclude' parameter.
    ///</summary>
    public static void UpdateData<T>(this T dao, T newDao, IEnumerable<string> exclude = null) where T : DataAwareObject.DataAwareObject
    {
      if (newDao == null)
      {
        throw new ArgumentNullException("newDao");
      }

      // LastModificationDate is skipped as well; both this list and exclude are matched ignoring
      // case, so "id" in exclude acts like "ID".
      string[] ignoreProperties = { "ID", "CreatedOnDate", "LastModificationDate" };
      // Metadata comes from dao, and each value is read from newDao and written to dao through the
      // same PropertyInfo; this lazy query runs once, in the foreach.
      var propertiesToCopy = dao.GetEditableProperties().Where(p => !ignoreProperties.Contains(p.PropertyName, StringComparer.InvariantCultureIgnoreCase) && p.Info.CanRead && p.Info.CanWrite && (exclude == null || !exclude.Contains(p.PropertyName, StringComparer.InvariantCultureIgnoreCase)));

      foreach (PropertyData propertyData in propertiesToCopy)
      {
        object newValue = propertyData.Info.GetValue(newDao);
        propertyData.Info.SetValue(dao, newValue);
      }
    }

    ///<summary>
    /// Method to check whether the current object is valid.
    /// A valid object has following properties:
    /// - All the validationRules on its properties are valid.
    /// - All the date and datetime properties on the object are correct according to the users SQL version.
    ///<summary>
    public static List<ValidationResult> ValidateDataObject(this IDataAwareObject data)
    {
      DataAwareObject.PropertyCollection properties = data.GetProperties();
      var validationResults = new List<ValidationResult>();
      // Each non-ignored readable property gets one CheckDateInfo call, and every message it
      // returns becomes its own ValidationResult, appended after the attribute results.
      var customValidationResults = properties
        .Where(prop => !prop.Ignore && prop.Info.CanRead)
        .SelectMany(prop => new[] { CheckDateInfo(prop, data) })
        .SelectMany(mc => mc.Messages)
        .Select(msg => new ValidationResult(msg.Message)).ToArray();
      var context = new ValidationContext(data);
      // Passing true checks every validation attribute, not just Required; the bool result is
      // dropped because failures are gathered in validationResults.
      Validator.TryValidateObject(data, context, validationResults, true);
      validationResults.AddRange(customValidationResults);
      return validationResults;
    }

    /// <summary>
    /// Only properties typed exactly DateTime are checked, so Nullable&lt;DateTime&gt; properties
    /// are skipped. A value below GetSqlMinDate adds one message using the display name, or the
    /// column name in sentence case when the two are equal.
    /// </summary>
    private static MessageCollection CheckDateInfo(PropertyData propertyData, IDataAwareObject data)
    {
      var result = new MessageCollection();

      if (propertyData.Info.PropertyType == typeof(DateTime) &&
          (DateTime)propertyData.Info.GetValue(data) <
          data.LinkedLordenixCore.Database.GetSqlMinDate)
      {
        string columnName = (propertyData.ColumnName == propertyData.DisplayName)
          ? propertyData.ColumnName.ToSentenceCase()
          : propertyData.DisplayName;

        result.Add($"The date of \"{columnName}\" is below the minimum date {data.LinkedLordenixCore.Database.GetSqlMinDate}.");
      }

      return result;
    }

    ///<summary>
    /// Method to check wheter the given property's value is unchanged or not.
    ///<summary>
    public static bool IsPropertyUnchanged(this DataAwareObject.DataAwareObject data, string columnName, object value, bool allowNull)
    {
      // An unsaved object (ID below 1) counts as unchanged with no query. Otherwise the stored
      // column for this ID is read, converted to value's runtime type, and compared.
      if (data.ID < 1)
      {
        return true;
      }

      ConstructedQuery query = data.LinkedLordenixCore.Database.CreateSelectQuery(data.TableName, new List<string> { columnName }, new Dictionary<string, object>
                                                                                               {
                                                                                                 { "ID", data.ID }
                                                                                               });

      DataTable t = data.LinkedLordenixCore.Database.FillTable(query);
      // value must be non-null since its runtime type drives the conversion, and a row with this
      // ID must exist because Rows[0] is read without a count check.
      Type propertyType = value.GetType();
      object propertyValueInTable = t.Rows[0][0];
      object propertyValue;

      if (propertyType.IsEnum)
      {
        propertyValue = propertyValueInTable == DBNull.Value ? null : Enum.ToObject(propertyType, propertyValueInTable);
      }
      else
      {
        propertyValue = propertyValueInTable == DBNull.Value ? null : Convert.ChangeType(propertyValueInTable, propertyType);
      }

      // A stored NULL counts as unchanged whenever allowNull is true, whatever value is.
      if (propertyValue == null && allowNull)
      {
        return true;
      }

      if (propertyType == typeof(DateTime))
      {
        // DateTimes within 2 seconds are equal: 10:00:00 against 10:00:01.5 differs by 1.5 s and
        // passes. A stored NULL is compared as DateTime.MinValue.
        return Math.Abs((((DateTime)value) - ((propertyValue == null) ? DateTime.MinValue : (DateTime)propertyValue)).TotalSeconds) <= 2;
      }

      return value.Equals(propertyValue);
    }

    ///<summary>
    /// Method to check wheter the given property's value is unique or not.
    ///<summary>
    public static bool IsUnique(this IDataAwareObject data, string columnName, object value)
    {
      ConstructedQuery query = data.LinkedLordenixCore.Database.CreateSelectQuery(data.TableName, new List<string>
                                                                                {
                                                                                  "ID",
                                                                                  columnName
                                                                                }, new Dictionary<string, object>
                                                                                {
                                                                                  { columnName, value }
                                                                                });
      DataTable t = data.LinkedLordenixCore.Database.FillTable(query);

      if (t.Rows.Count == 0)
      {
        return true;
      }

      // E.g. object ID 5 with the single match ID 5 is unique; a single match ID 7, or matches 5
      // and 7, is not; an unsaved object (ID 0) fails once any row matches.
      if (data.ID > 0 && t.Rows.Count == 1 && t.Rows[0].FieldOrDefault<long>("ID") == data.ID)
      {
        return true;
      }

      return false;
    }

    //Load one foreign objects except if keySelector returns zero
    public static async Task LoadRelatedObjectAsync<S, T>(this S dao, Func<S, long> keySelector, Expression<Func<S, T>> setter) where S : IDataAwareObject where T : class, IDataAwareObject, new()
    {
      //Get prop
      PropertyInfo prop = (PropertyInfo)((MemberExpression)setter.Body).Member;
      // setter must be a plain property access such as x => x.Customer, as its body is cast to
      // MemberExpression. A new T is built with dao's core through a one-argument constructor and
      // loaded by id; an id of 0 or less assigns that unloaded T, and a missing row assigns null.
      long id = keySelector.Invoke(dao);
      T obj = await (Activator.CreateInstance(typeof(T), new object[] { dao.LinkedLordenixCore }) as T).LoadByIdAsync<T>(id);
      prop.SetValue(dao, obj);
    }

    /// <summary>
    /// Throws for null or empty daos. All keys go into one query, e.g. keys 3, 8, 3 give WHERE ID
    /// IN (3, 8, 3); daos sharing a key get one shared instance, and daos with no matching row keep
    /// their current value.
    /// </summary>
    public static async Task LoadRelatedObjectsAsync<S, T>(this IEnumerable<S> daos, Func<S, long> keySelector, Expression<Func<S, T>> setter) where S : IDataAwareObject where T : class, IDataAwareObject, new()
    {
      if (daos == null || !daos.Any())
      {
        throw new ArgumentException("daos at least one data aware object should be in the enumerable.");
      }

      // The first dao's core serves the whole batch.
      LordenixCore core = daos.FirstOrDefault().LinkedLordenixCore;
      PropertyInfo prop = (PropertyInfo)((MemberExpression)setter.Body).Member;
      T obj = Activator.CreateInstance(typeof(T), new object[] { core }) as T;

      var ids = daos.Select(dao => keySelector(dao));
      string sql =
        "SELECT * FROM [" + obj.TableName +
        "] WHERE ID" +
      " IN (" + string.Join(", ", ids) + ")";

      DataTable dt = await core.Database.FillTableAsync(sql, null);

      //Map all objects to their id so we can access them directly
      Dictionary<long, T> keyToObjectMap = dt.AsEnumerable().ToDictionary(dr =>
      {
        return dr.FieldOrDefault<long>("ID");
      }, dr =>
      {
        var o = Activator.CreateInstance(typeof(T), new object[] { core }) as T;
        o.LoadFromDataRow(dr, true);
        return o;
      });

      daos.ForEach(dao =>
      {
        long key = keySelector(dao);
        if (keyToObjectMap.ContainsKey(key))
        {
          prop.SetValue(dao, keyToObjectMap[key]);
        }
      });
    }

    /// <summary>
    /// The table name without the application prefix "_as_{application}_", so "_as_My_App_Orders"
    /// gives "Orders"; other names are returned whole.
    /// </summary>
    public static string GetShortTableName(this DataAwareObject.DataAwareObject dao)
    {
      // Spaces in ApplicationName become underscores, and the prefix test ignores case.
      string prefix = "_as_" + dao.LinkedLordenixCore.ApplicationName.Replace(' ', '_') + "_";
      return dao.TableName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
        ? dao.TableName.Substring(prefix.Length)
        : dao.TableName;
    }
  }
}
