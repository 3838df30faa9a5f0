/*
 * Builds SQL fragments that show dimension codes and names next to rows whose chosen values sit in
 * an XML column called DimensionValues. For one location it reads the dimensions linked there. For
 * each dimension it emits either correlated subselects or LEFT JOINs against the dimension value
 * table. The results go into SelectClause and JoinClause for a caller to splice into its own
 * query, which must expose DimensionValues.
 */
using Lordenix.Helpers;
using System;
using System.Collections.Generic;

namespace DimensionBackEnd.Models
{
    public class DimensionQuery
    {
        public enum QueryType : int
        {
            SubSelect,
            Join
        }

        public string SelectClause { get; set; }

        public string JoinClause { get; set; }

        private List<Dimension> GetDimensions(long locationId)
        {
            // The location is passed as a parameter. Only ID and Name are read, so every other
            // property of the returned Dimension objects keeps its default.
            var dimensionsTable = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(@"SELECT ID, Name FROM _as_di_Dimension WHERE ID IN (
						SELECT DimensionID FROM [_as_di_DimensionLink] WHERE [LocationId] = @LocationId
				)", new Dictionary<string, object>()
                    {
                        {
                            "LocationId",
                            locationId
                        }
                    });
            var dimensionList = new List<Dimension>();

            for (var i = 0; i < dimensionsTable.Rows.Count; i++)
            {
                var dimension = new Dimension();
                // Unboxing to long needs a bigint ID column; a boxed int would throw
                // InvalidCastException.
                dimension.ID = (long)dimensionsTable.Rows[i][0];
                dimension.Name = dimensionsTable.Rows[i][1].ToString();

                dimensionList.Add(dimension);
            }

            return dimensionList;
        }

        public void GenerateDimensionValueQuery(QueryType queryType, long locationId)
        {
            switch (queryType)
            {
                case QueryType.SubSelect:
                    var dimensions = GetDimensions(locationId);
                    string dimensionsValueTableName = new DimensionValue().TableName;
                    SelectClause = "";

                    foreach (var dimension in dimensions)
                    {
                        // Doubling ] escapes the name inside a bracketed identifier, so "A]B"
                        // becomes [A]]BCode].
                        var dimensionName = dimension.Name.Replace("]", "]]");

                        // The XQuery takes the value attribute of the first Value element whose
                        // dimensionid matches this ID, read as int. With no such element the
                        // subselect yields NULL.
                        SelectClause +=
                            $@"	[{dimensionName}Code] = 
	(
		SELECT Code FROM [{dimensionsValueTableName}] WHERE ID = 
				DimensionValues.value('(/Values/Value[@dimensionid = {dimension.ID}]/@value)[1]', 'int')
	),
	[{dimensionName}Name] = 
	(
		SELECT Name FROM [{dimensionsValueTableName}] WHERE ID = 
				DimensionValues.value('(/Values/Value[@dimensionid = {dimension.ID}]/@value)[1]', 'int')
	),
";
                    }

                    // Strips the trailing newline and comma left by the last fragment. With no
                    // dimensions, SelectClause stays empty.
                    if (SelectClause.Length >= 3)
                    {
                        SelectClause = SelectClause.TrimEnd('\r', '\n', ',');
                    }
                    break;

                case QueryType.Join:
                    var dimensionsList = GetDimensions(locationId);

                    SelectClause = "";
                    JoinClause = "";

                    var dimensionValueTableName = new DimensionValue().TableName;

                    // Gives each dimension its own alias: two dimensions produce dv1 and dv2,
                    // which pair up in the select and join fragments.
                    long joinCounter = 0;

                    foreach (var dimension in dimensionsList)
                    {
                        joinCounter++;

                        var dimensionName = dimension.Name.Replace("]", "]]");

                        SelectClause +=
                            $@"dv{joinCounter}.Code AS [{dimensionName}Code], 
dv{joinCounter}.Name as [{dimensionName}Name],
";

                        // LEFT JOIN keeps rows that have no value for this dimension, and their
                        // code and name come out NULL.
                        JoinClause +=
                            $@"LEFT JOIN [{dimensionValueTableName}] dv{joinCounter}
	ON dv{joinCounter}.ID = DimensionValues.value('(/Values/Value[@dimensionid = {dimension.ID}]/@value)[1]', 'int')
";
                    }

                    // Only SelectClause is trimmed; each JoinClause piece already ends in a
                    // newline, with no comma.
                    if (SelectClause.Length >= 3)
                    {
                        SelectClause = SelectClause.TrimEnd('\r', '\n', ',');
                    }

                    break;
            }
        }
    }
}
