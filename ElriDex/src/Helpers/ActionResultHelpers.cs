/*
 * Extension methods that wrap any value in an ActionResult<T>. Each passes a message and the value
 * to its constructor, optionally with an exception or an error collection.
 */
using ElriDex.Models;
using System;

namespace ElriDex.Helpers
{
    public static class ActionResultHelpers
    {
        public static ActionResult<T> ReturnValid<T>(this T data)
        {
            return new ActionResult<T>("", data);
        }

        public static ActionResult<T> ReturnFailedException<T>(this T data, Exception exception)
        {
            return new ActionResult<T>(exception.Message, data, exception);
        }

        /// <summary>
        /// Passes only the exception's message, not the exception object, unlike
        /// ReturnFailedException.
        /// </summary>
        public static ActionResult<T> ReturnFailedWebMessage<T>(this T data, Exception exception)
        {
            return new ActionResult<T>(exception.Message, data);
        }

        public static ActionResult<T> ReturnFailedMessage<T>(this T data, string message, Exception exception=null)
        {
            return new ActionResult<T>(message, data, exception);
        }

        public static ActionResult<T> ReturnFailedErrorCollection<T>(this T data, ErrorCollection errors)
        {
            // Uses an empty message and no exception, so the errors carry the failure detail.
            return new ActionResult<T>("", data, null, errors);
        }
    }
}
