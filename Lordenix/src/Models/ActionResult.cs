using System;
using System.Linq;
using System.ComponentModel;

namespace Lordenix.Models
{
    /// <summary>
    /// Results model that is given back as part of a business function so that the calling method has an option to have more detail about the success or failuer of the business function.
    /// </summary>
    /// <typeparam name="T">The type of data wrapped in this result object.</typeparam>
    [ImmutableObject(true)]
    public struct ActionResult<T>
    {
        public string Message;
        public Exception Exception;
        public T Data;
        private ErrorCollection messages;

        public ActionResult(string message, T data, Exception exception = null, ErrorCollection errorCollection = null)
        {
            this.Message = message;
            this.Exception = exception;
            this.Data = data;
            // Fall back to a fresh collection so Messages never starts null when this constructor
            // is used.
            this.messages = errorCollection ?? new ErrorCollection();
            if (!string.IsNullOrWhiteSpace(message))
            {
                // A non-blank message is also recorded as an ERROR entry, so it makes Valid false
                // through both checks.
                this.Messages.Add(Severity.ERROR, message);
            }
        }

        public ActionResult(T data)
            : this("", data)
        {

        }

        /// <summary>
        /// No messages were added to the results. Could indicate a successful business operation. But in some uses it may mean that nothing happened at all. 
        /// </summary>
        public bool Valid
        {
            get
            {
                // Both checks are needed: Message can be set directly after construction without
                // adding an entry to Messages.
                return string.IsNullOrWhiteSpace(this.Message)
                    && !this.Messages.HasErrors();
            }
        }

        public ErrorCollection Messages
        {
            get
            {
                // Lazy creation covers instances built with default(ActionResult<T>) or the object
                // initializer in CopyTo.
                if (this.messages == null)
                {
                    this.messages = new ErrorCollection();
                }
                return this.messages;
            }
            set { this.messages = value; }
        }

        /// <summary>
        /// Carries over the message, exception and messages but not Data, which stays
        /// default(TResult).
        /// </summary>
        public ActionResult<TResult> CopyTo<TResult>()
        {
            return new ActionResult<TResult>()
            {
                Exception = this.Exception,
                Message = this.Message,
                Messages = this.Messages,
            };
        }

        public ActionResult<T> AddErrorFromMessageCollection(MessageCollection messageCollection)
        {
            foreach(MessageEntry entry in messageCollection)
            {
                Severity processedSeverity = Severity.UNSPECIFIED;
                // Note maps to INFO; any severity not listed here stays UNSPECIFIED.
                switch (entry.Severity)
                {
                    case Lordenix.Severity.Fatal:
                        processedSeverity = Severity.FATAL;
                        break;
                    case Lordenix.Severity.Error:
                        processedSeverity = Severity.ERROR;
                        break;
                    case Lordenix.Severity.Warning:
                        processedSeverity = Severity.WARNING;
                        break;
                    case Lordenix.Severity.Note:
                        processedSeverity = Severity.INFO;
                        break;
                    case Lordenix.Severity.Unspecified:
                        processedSeverity = Severity.UNSPECIFIED;
                        break;
                    default:
                        break;
                }

                
                Messages.Add(entry.Message, processedSeverity);
                // Details and each exception in the InnerException chain are added as INFO after
                // the main entry, outermost exception first.
                if(!String.IsNullOrWhiteSpace(entry.Details)){
                    Messages.Add(entry.Details, Severity.INFO);
                }
                Exception ex = entry.Exception;
                while (ex != null)
                {
                    Messages.Add(ex.ToString(), Severity.INFO);
                    ex = ex.InnerException;
                }

            }
            // Returns a copy of this struct; the added entries are visible through it because both
            // copies share the Messages collection.
            return this;
        }

        public static implicit operator bool(ActionResult<T> result)
        {
            // return the value that is assigned to a property
            return result.Valid;
        }
        /// <summary>
        /// Converting to T gives Data even when the result is not Valid.
        /// </summary>
        public static implicit operator T(ActionResult<T> result)
        {
            // return the value that is assigned to a property
            return result.Data;
        }

        public string GetFirstErrorMessage()
        {
            // Only ERROR and FATAL entries count; returns null when there are none, even if
            // warnings exist.
            ErrorMessage errorMessage = Messages.Errors.FirstOrDefault(em => em.Severity == Severity.ERROR || em.Severity == Severity.FATAL);
            return errorMessage?.Message;

        }
    }
}
