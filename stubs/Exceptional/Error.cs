// Stand-in for StackExchange.Exceptional (not served): one logged exception, with the fields of the
// Exceptions table that the application creates.
using System;
using System.Collections.Generic;

namespace StackExchange.Exceptional
{
    public class Error
    {
        public Guid GUID { get; set; }
        public string ApplicationName { get; set; }
        public string MachineName { get; set; }
        public DateTime CreationDate { get; set; }
        public string Type { get; set; }
        public string Host { get; set; }
        public string Url { get; set; }
        public string HTTPMethod { get; set; }
        public string IPAddress { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string Detail { get; set; }
        public int? StatusCode { get; set; }
        public int ErrorHash { get; set; }
        public int DuplicateCount { get; set; }
        public Dictionary<string, string> CustomData { get; set; }
    }
}
