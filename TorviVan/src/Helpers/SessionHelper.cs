/*
 * Reads and writes values in the current ASP.NET session, converting stored values to the
 * requested type with Convert.ChangeType; every member needs HttpContext.Current to be set.
 */
using System;
using System.Web;

namespace TorviVan.Helpers
{
    public class SessionHelper
    {
        #region Session Management
        public bool GetSessionValue<T>(string name, out T value)
        {
            // The result is true whether or not a value was found; a missing session or key leaves
            // value at default(T).
            bool valueSet = true;
            value = default(T);

            if (HttpContext.Current.Session != null && HttpContext.Current.Session[name] != null)
            {
                // ChangeType needs an IConvertible value unless the stored object is already
                // exactly of type T; otherwise it throws InvalidCastException.
                value = (T)Convert.ChangeType(HttpContext.Current.Session[name], typeof(T));
            }

            return valueSet;
        }

        public T GetSessionValue<T>(string name)
        {
            T value = default(T);

            if (HttpContext.Current.Session != null && HttpContext.Current.Session[name] != null)
            {
                value = (T)Convert.ChangeType(HttpContext.Current.Session[name], typeof(T));
            }

            return value;
        }

        public void SetSessionValue(string name, object data)
        {
            // Without a session, the value is dropped silently.
            if (HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session[name] = data;
            }
        }
        #endregion
    }
}
