/*
 * Holds subject and body templates and fills their %%path%% placeholders from a
 * DataSourceDictionary. SetSource or the DataSource setter must supply the data before Translate
 * is called. The translated values stay null until Translate has run.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Net.Email
{
    public class Template 
    {
        public Template()
        {
            this.SubjectBase = string.Empty;
            this.BodyBase = string.Empty;
        }
        private string subjectTransalted = null;
        private string bodyTranslated = null;

        public string SubjectBase { get; set; }
        public string BodyBase { get; set; }

        public string SubjectTranslated
        {
            get
            {
                return this.subjectTransalted;
            }
        }

        public string BodyTranslated
        {
            get
            {
                return this.bodyTranslated;
            }
        }

        internal DataSourceDictionary dataSource;

        public DataSourceDictionary DataSource
        {
            get
            {
                return dataSource;
            }

            set
            {
                dataSource = value;
            }
        }

        /// <summary>
        /// The first call translates SubjectBase and the second translates BodyBase. Each result is
        /// stored in its matching translated field.
        /// </summary>
        public MessageCollection Translate()
        {
            var bodyResult = this.dataSource.TranslateString(this.SubjectBase);
            var subjectResult =  this.dataSource.TranslateString(this.BodyBase);
            this.subjectTransalted = bodyResult.TranslatedString;
            this.bodyTranslated = subjectResult.TranslatedString;
            // Merges the two message sets, subject messages first, into one collection that holds
            // every unknown-key report.
            bodyResult.Messages.Add(subjectResult.Messages);
            return bodyResult.Messages;
            
        }

        public void SetSource(object source)
        {
            this.dataSource = new DataSourceDictionary(source);
        }
    }
}
