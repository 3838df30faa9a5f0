/*
 * Carries the outcome of an operation: a payload, an optional exception, a message text and a
 * message collection. A non-blank message passed to the constructor is also added to the
 * collection as an error. Valid is therefore true only when Message is blank and the collection
 * holds no errors. Implicit conversions let a result be tested as a bool or unwrapped straight to
 * its data.
 */
using ElriDex.Enums;
using System;
using System.ComponentModel;

namespace ElriDex.Models
{
    [ImmutableObject(true)]
    public struct ActionResult<T>
    {
        public string Message;
        public Exception Exception;
        public T Data;
        ErrorCollection messages;

        public ActionResult(string message, T data, Exception exception = null, ErrorCollection errorCollection = null)
        {
            Message = message;
            Exception = exception;
            Data = data;
            this.messages = errorCollection ?? new ErrorCollection();
            if (!string.IsNullOrWhiteSpace(message))
            {
                Messages.Add(Severity.ERROR, message);
            }
        }

        public bool Valid
        {
            get { return string.IsNullOrWhiteSpace(Message) && !Messages.HasErrors(); }
        }
        /// <summary>
        /// In a default-constructed struct, as CopyTo creates, the field is null, so the getter
        /// builds an empty collection on first read.
        /// </summary>
        public ErrorCollection Messages
        {
            get
            {
                if (messages == null)
                {
                    messages = new ErrorCollection();
                }
                return messages;
            }
            set
            {
                messages = value;
            }
        }

        /// <summary>
        /// Data is not carried over and becomes default(TResult); the exception, message and
        /// collection are.
        /// </summary>
        public ActionResult<TResult> CopyTo<TResult>()
        {
            return new ActionResult<TResult>()
            {
                Exception = Exception,
                Message = Message,
                Messages = this.Messages
            };
        }

        public static implicit operator bool(ActionResult<T> result)
        {
            return result.Valid;
        }
        public static implicit operator T(ActionResult<T> result)
        {
            return result.Data;
        }
    }
}
