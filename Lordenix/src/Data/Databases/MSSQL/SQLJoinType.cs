/*
 * Holds one join and renders it as MSSQL join text, inserting the table and column names exactly
 * as given.
 */
using System.Linq;

using Lordenix.Data.Databases.LordenixDataProtocol;

namespace Lordenix.Data.Databases.MSSQL
{
    public class SQLJoinType : IJoinOption
    {
        public string TableName { get; set; }
        public string LeftColumn { get; set; }
        public string RightColumn { get; set; }
        public LordenixDataProtocol.JoinType Join { get; set; }

        /// <summary>
        /// Builds "&lt;kind&gt; JOIN TableName ON LeftColumn = RightColumn". For example, Left with
        /// "Orders", "c.Id" and "o.CustomerId" gives "LEFT JOIN Orders ON c.Id = o.CustomerId".
        /// Outer becomes FULL OUTER JOIN, and any other Join value returns an empty string.
        /// </summary>
        public string GetJoinString()
        {
            switch (this.Join)
            {
                case LordenixDataProtocol.JoinType.Left:
                    return string.Format("LEFT JOIN {0} ON {1} = {2}", TableName, LeftColumn, RightColumn);
                
                case LordenixDataProtocol.JoinType.Right:
                    return string.Format("RIGHT JOIN {0} ON {1} = {2}", TableName, LeftColumn, RightColumn);
                
                case LordenixDataProtocol.JoinType.Inner:
                    return string.Format("INNER JOIN {0} ON {1} = {2}", TableName, LeftColumn, RightColumn);
                        
                case LordenixDataProtocol.JoinType.Outer:
                    return string.Format("FULL OUTER JOIN {0} ON {1} = {2}", TableName, LeftColumn, RightColumn);

                default:
                    return "";
            }
        }
    }
}
