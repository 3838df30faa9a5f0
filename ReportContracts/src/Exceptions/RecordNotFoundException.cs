/*
 * An exception for a lookup that finds no record, with optional message.
 */
using System;

namespace ReportContracts.Exceptions
{
    public class RecordNotFoundException : Exception
    {
        public RecordNotFoundException()
        {
        }

        public RecordNotFoundException(string message) : base(message)
        {
        }
    }
}
