/*
 * Contract for exporting tile objects, with a view path, an object type and an ID field name.
 */
using System;
using System.Collections.Generic;

namespace ElriDex.CategoryModule.Tiles
{
    public interface ITileExport
    {
        string ViewPath { get; }
        Type ObjectType { get; }

        IEnumerable<object> GetTileObjects();
        string IdField { get; }
    }
}
