/*
 * Persisted email template layouts grouped under named categories. A layout refers to its category
 * lazily, and a category can list its layouts by querying on its own ID.
 */
using Lordenix.DataAwareObject;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Net.Email
{
    [ExcludeFromCodeCoverage]
    public class TemplateLayout:DataAwareObject.DataAwareObject
    {
        public TemplateLayout(LordenixCore core)
            : base(core)
        {

        }
        public string TemplateName { get; set; }
        public string SubjectTemplate { get; set; }
        public string BodyTemplate { get; set; }
        public string DefaultTo { get; set; }
        public string DefaultCC { get; set; }
        public string DefaultBCC { get; set; }
        public LazyDataAware<TemplateCategory> Category { get; set; }
        public override string ToString()
        {
            return TemplateName;
        }
    }

    public class TemplateCategory : DataAwareObject.DataAwareObject
    {
        public TemplateCategory(LordenixCore core)
            : base(core)
        {

        }

        public string CategoryName { get; set; }

        public LazyDataAware<TemplateLayout> DefaultLayout { get; set; }
       
        public DataAwareCollection<TemplateLayout> GetLayouts()
        {
            TemplateLayout layoutTemplate = new TemplateLayout(core);
            // Filters stored layouts whose Category column equals this category's ID.
            return layoutTemplate.GetList<TemplateLayout>(new Dictionary<string, object>() { { "Category", this.ID } });
        }
        
        /// <summary>
        /// Looks the category up by name. If nothing matches, it saves a new record under that
        /// name; otherwise it loads the first matching row into this object.
        /// </summary>
        public void LoadOrCreateCategory(string categoryName)
        {
            var table = GetTable(new Dictionary<string, object>() { { "CategoryName", categoryName } });
            if (table.Rows.Count == 0)
            {
                this.CategoryName = categoryName;
                this.Save(false);
            }
            else
            {
                this.LoadFromDataRow(table.Rows[0],true);
            }
        }
                
    }
}
