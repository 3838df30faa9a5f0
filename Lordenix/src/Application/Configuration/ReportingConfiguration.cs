/*
 * Reporting settings: the script references for PDF output and a switch that turns on remote data
 * sources.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;


namespace Lordenix.Application.Configuration
{
    public class ReportingConfiguration : IConfigurationSettings
    {
        public string PDFScriptReferences { get; set; }
        public bool EnableRemoteDatasources { get; set; }
    }
}
