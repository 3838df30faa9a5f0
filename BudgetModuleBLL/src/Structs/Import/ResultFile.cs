/*
 * Pairs an open FileStream with the file name to report.
 */
using System.IO;

namespace BudgetModule.BLL.Structs.Import
{
    public struct ResultFile
    {
        public FileStream File { get; set; }
        public string FileName { get; set; }
    }
}
