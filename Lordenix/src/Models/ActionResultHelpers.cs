using Lordenix.Helpers.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lordenix.Models
{
	/// <summary>
	/// Helper class for returning the primary models used in this project.
	/// </summary>
	public static class ActionResultHelpers
	{
		/// <summary>
		/// Returns an ActionResult with no errors, no exception and no error collection.
		/// </summary>
		/// <typeparam name="T">The payload data type.</typeparam>
		/// <param name="data">The payload data itself.</param>
		/// <returns>An valid ActionResult.</returns>
		public static ActionResult<T> ReturnValid<T>(this T data)
		{
			// The empty message is what marks this result as carrying no error text; the failure
			// variants below supply a message or an error collection instead.
			return new ActionResult<T>("", data);
		}
		/// <summary>
		/// Returns an ActionResult which has failed with an exception.
		/// </summary>
		/// <typeparam name="T">The payload data type.</typeparam>
		/// <param name="data">The payload data itself.</param>
		/// <param name="exception">The exception that triggered the method failing.</param>
		/// <returns>An failed ActionResult.</returns>
		public static ActionResult<T> ReturnFailedException<T>(T data, Exception exception)
		{
			// Throws a NullReferenceException when exception is null, since its Message is read
			// first.
			return new ActionResult<T>(exception.Message, data, exception: exception);
		}
        /// <summary>
        /// Returns an ActionResult which has failed with an exception.
        /// The exception message is kept, but the exception itself is not attached.
        /// </summary>
        /// <typeparam name="T">The payload data type.</typeparam>
        /// <param name="data">The payload data itself.</param>
        /// <param name="exception">The exception that triggered the method failing.</param>
        /// <returns>An failed ActionResult.</returns>
        public static ActionResult<T> ReturnFailedWebMessage<T>(T data, Exception exception)
        {
            // Only the message travels on, so callers that pass this result outward carry no stack
            // trace or inner exception details.
            return new ActionResult<T>(exception.Message, data);
        }
        /// <summary>
        /// Returns an ActionResult which has failed but does not have an exception.
        /// </summary>
        /// <typeparam name="T">The payload data type.</typeparam>
        /// <param name="data">The payload data itself.</param>
        /// <param name="message">The (error) message that was triggered by the failed method.</param>
        /// <returns>An failed ActionResult.</returns>
        public static ActionResult<T> ReturnFailedMessage<T>(T data, string message, Exception exception = null, ErrorCollection errorCollection = null)
		{
			// A blank or whitespace message is replaced with a fixed text so a failed result never
			// reaches the caller without one.
			return new ActionResult<T>(string.IsNullOrWhiteSpace(message) ? "Failed but no message was given." : message, data, exception, errorCollection);
		}
		/// <summary>
		/// Returns an ActionResult which has failed with this message, see <see cref="ReturnFailedMessage{T}(T, string, Exception, ErrorCollection)"/>.
		/// </summary>
		/// <typeparam name="T">The payload data type.</typeparam>
		/// <param name="message">The (error) message that was triggered by the failed method.</param>
		/// <param name="data">The payload data itself.</param>
		/// <returns>An failed ActionResult.</returns>
		public static ActionResult<T> ReturnFailedMessage<T>(this string message, T data, Exception exception = null)
		{
			return ReturnFailedMessage(data, message, exception);
		}
		/// <summary>
		/// Returns an ActionResult which has failed and has an error collection.
		/// </summary>
		/// <typeparam name="T">The payload data type.</typeparam>
		/// <param name="data">The payload data itself.</param>
		/// <param name="errors">The error collection that triggered the method failing.</param>
		/// <returns>An failed ActionResult.</returns>
		public static ActionResult<T> ReturnFailedErrorCollection<T>(T data, ErrorCollection errors)
		{
			// The message stays empty here; callers read the reasons from the error collection.
			return new ActionResult<T>("", data, errorCollection: errors);
		}
		/// <summary>
		/// Runs the specified action for each item in the source enumerable sequence or stops when an error ActionResult is returned.
		/// </summary>
		/// <typeparam name="TIn">The input type.</typeparam>
		/// <typeparam name="TOut">The output type.</typeparam>
		/// <param name="source">The enumerable sequence.</param>
		/// <param name="action">The action to run.</param>
		/// <returns>An valid ActionResult or an error ActionResult.</returns>
		public static ActionResult<TOut> ExecuteUntilError<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, ActionResult<TOut>> action)
		{
			// With an empty source the loop never runs and this valid result with a default
			// payload is returned.
			ActionResult<TOut> ret = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			foreach (var item in source)
			{
				ret = action(item);
				// The implicit bool conversion of ActionResult is used as the success check; the
				// first failure stops the loop and is returned as is.
				if (!ret)
				{
					break;
				}
			}
			// Only the last result is returned, so the payloads of earlier successful items are
			// dropped.
			return ret;
		}
		/// <summary>
		/// Runs the specified async action for each item in the source enumerable sequence or stops when an error ActionResult is returned with a single thread only.
		/// </summary>
		/// <typeparam name="T">The item and payload data type.</typeparam>
		/// <param name="source">The enumerable sequence.</param>
		/// <param name="action">The action to run.</param>
		/// <returns>An valid ActionResult or an error ActionResult.</returns>
		public async static Task<ActionResult<T>> ExecuteUntilErrorAsync<T>(this IEnumerable<T> source, Func<T, Task<ActionResult<T>>> action)
		{
			// Each action is awaited before the next starts, so items run one at a time in source
			// order.
			ActionResult<T> ret = ActionResultHelpers.ReturnValid<T>(default(T));
			foreach (var item in source)
			{
				ret = await action(item);
				if (!ret)
				{
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Takes in two ActionResults and checks if one of them is failed, and if so returns the failed result.
		/// </summary>
		/// <typeparam name="S1">The data type of the input argument 1.</typeparam>
		/// <typeparam name="S2">The data type of the input argument 2.</typeparam>
		/// <typeparam name="TOut">The data type of the output.</typeparam>
		/// <param name="ar1">The input argument 1.</param>
		/// <param name="ar2">The input argument 2.</param>
		/// <param name="failedResult">The failed result ActionResult if is is available.</param>
		/// <returns>True if one of the input argument ActionResult is failed, false if both of the input arguments are valid.</returns>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public static bool TryGetFailed<TOut, S1, S2>(ActionResult<S1> ar1, ActionResult<S2> ar2, out ActionResult<TOut> failedResult)
		{
			// The spare slots are filled with a valid placeholder so that only ar1 and ar2 can
			// fail in the six-argument overload.
			failedResult = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			return ActionResultHelpers.TryGetFailed(ar1, ar2, failedResult, failedResult, failedResult, failedResult, out failedResult);
		}
		/// <summary>
		/// Takes in three ActionResults and checks if one of them is failed, and if so returns the failed result.
		/// </summary>
		/// <typeparam name="S1">The data type of the input argument 1.</typeparam>
		/// <typeparam name="S2">The data type of the input argument 2.</typeparam>
		/// <typeparam name="S3">The data type of the input argument 3.</typeparam>
		/// <typeparam name="TOut">The data type of the output.</typeparam>
		/// <param name="ar1">The input argument 1.</param>
		/// <param name="ar2">The input argument 2.</param>
		/// <param name="ar3">The input argument 3.</param>
		/// <param name="failedResult">The failed result ActionResult if is is available.</param>
		/// <returns>True if one of the input argument ActionResult is failed, false if all of the input arguments are valid.</returns>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public static bool TryGetFailed<TOut, S1, S2, S3>(ActionResult<S1> ar1, ActionResult<S2> ar2, ActionResult<S3> ar3, out ActionResult<TOut> failedResult)
		{
			// The three trailing placeholder arguments are valid results, so only the first three
			// inputs decide the outcome.
			failedResult = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			return ActionResultHelpers.TryGetFailed(ar1, ar2, ar3, failedResult, failedResult, failedResult, out failedResult);
		}
		/// <summary>
		/// Takes in four ActionResults and checks if one of them is failed, and if so returns the failed result.
		/// </summary>
		/// <typeparam name="S1">The data type of the input argument 1.</typeparam>
		/// <typeparam name="S2">The data type of the input argument 2.</typeparam>
		/// <typeparam name="S3">The data type of the input argument 3.</typeparam>
		/// <typeparam name="S4">The data type of the input argument 4.</typeparam>
		/// <typeparam name="TOut">The data type of the output.</typeparam>
		/// <param name="ar1">The input argument 1.</param>
		/// <param name="ar2">The input argument 2.</param>
		/// <param name="ar3">The input argument 3.</param>
		/// <param name="ar4">The input argument 4.</param>
		/// <param name="failedResult">The failed result ActionResult if is is available.</param>
		/// <returns>True if one of the input argument ActionResult is failed, false if all of the input arguments are valid.</returns>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public static bool TryGetFailed<TOut, S1, S2, S3, S4>(ActionResult<S1> ar1, ActionResult<S2> ar2, ActionResult<S3> ar3, ActionResult<S4> ar4, out ActionResult<TOut> failedResult)
		{
			failedResult = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			// The type arguments are spelled out because the placeholders share TOut and could not
			// be inferred as separate slots otherwise.
			return ActionResultHelpers.TryGetFailed<TOut, S1, S2, S3, S4, TOut, TOut>(ar1, ar2, ar3, ar4, failedResult, failedResult, out failedResult);
		}
		/// <summary>
		/// Takes in five ActionResults and checks if one of them is failed, and if so returns the failed result.
		/// </summary>
		/// <typeparam name="S1">The data type of the input argument 1.</typeparam>
		/// <typeparam name="S2">The data type of the input argument 2.</typeparam>
		/// <typeparam name="S3">The data type of the input argument 3.</typeparam>
		/// <typeparam name="S4">The data type of the input argument 4.</typeparam>
		/// <typeparam name="S5">The data type of the input argument 5.</typeparam>
		/// <typeparam name="TOut">The data type of the output.</typeparam>
		/// <param name="ar1">The input argument 1.</param>
		/// <param name="ar2">The input argument 2.</param>
		/// <param name="ar3">The input argument 3.</param>
		/// <param name="ar4">The input argument 4.</param>
		/// <param name="ar5">The input argument 5.</param>
		/// <param name="failedResult">The failed result ActionResult if is is available.</param>
		/// <returns>True if one of the input argument ActionResult is failed, false if all of the input arguments are valid.</returns>
		public static bool TryGetFailed<TOut, S1, S2, S3, S4, S5>(ActionResult<S1> ar1, ActionResult<S2> ar2, ActionResult<S3> ar3, ActionResult<S4> ar4, ActionResult<S5> ar5, out ActionResult<TOut> failedResult)
		{
			failedResult = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			// The sixth slot is a valid placeholder, so the result depends only on the five
			// inputs.
			return ActionResultHelpers.TryGetFailed<TOut, S1, S2, S3, S4, S5, TOut>(ar1, ar2, ar3, ar4, ar5, failedResult, out failedResult);
		}
		/// <summary>
		/// Takes in six ActionResults and checks if one of them is failed, and if so returns the failed result.
		/// </summary>
		/// <typeparam name="S1">The data type of the input argument 1.</typeparam>
		/// <typeparam name="S2">The data type of the input argument 2.</typeparam>
		/// <typeparam name="S3">The data type of the input argument 3.</typeparam>
		/// <typeparam name="S4">The data type of the input argument 4.</typeparam>
		/// <typeparam name="S5">The data type of the input argument 5.</typeparam>
		/// <typeparam name="S6">The data type of the input argument 6.</typeparam>
		/// <typeparam name="TOut">The data type of the output.</typeparam>
		/// <param name="ar1">The input argument 1.</param>
		/// <param name="ar2">The input argument 2.</param>
		/// <param name="ar3">The input argument 3.</param>
		/// <param name="ar4">The input argument 4.</param>
		/// <param name="ar5">The input argument 5.</param>
		/// <param name="ar6">The input argument 6.</param>
		/// <param name="failedResult">The failed result ActionResult if is is available.</param>
		/// <returns>True if one of the input argument ActionResult is failed, false if all of the input arguments are valid.</returns>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public static bool TryGetFailed<TOut, S1, S2, S3, S4, S5, S6>(ActionResult<S1> ar1, ActionResult<S2> ar2, ActionResult<S3> ar3, ActionResult<S4> ar4, ActionResult<S5> ar5, ActionResult<S6> ar6, out ActionResult<TOut> failedResult)
		{
			// Checks run in argument order and the first failure wins; later failures are not
			// reported.
			failedResult = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			if (!ar1.Valid)
			{
				// CopyTo carries the failure over to the output type; the payload cannot be
				// converted, so the caller should not rely on Data.
				failedResult = ar1.CopyTo<TOut>();
			}
			else if (!ar2.Valid)
			{
				failedResult = ar2.CopyTo<TOut>();
			}
			else if (!ar3.Valid)
			{
				failedResult = ar3.CopyTo<TOut>();
			}
			else if (!ar4.Valid)
			{
				failedResult = ar4.CopyTo<TOut>();
			}
			else if (!ar5.Valid)
			{
				failedResult = ar5.CopyTo<TOut>();
			}
			else if (!ar6.Valid)
			{
				failedResult = ar6.CopyTo<TOut>();
			}
			// Stays false when every input is valid, since failedResult keeps the valid
			// placeholder.
			return !failedResult.Valid;
		}
		/// <summary>
		/// Takes in an enumerable collection of ActionResults and checks if one of them is failed, and if so returns a failed result.
		/// </summary>
		/// <typeparam name="S1">The data type of the ActionResults in the collection.</typeparam>
		/// <param name="source">The input collection.</param>
		/// <param name="failedResult">The failed result ActionResult if is is available.</param>
		/// <returns>True if one of the input argument ActionResult is failed, false if all of the input ActionResults are valid.</returns>
		public static bool TryGetFailed<TOut, S1>(IEnumerable<ActionResult<S1>> source, out ActionResult<TOut> failedResult)
		{
			// Casting to the nullable form lets FirstOrDefault return null for "no failure",
			// because default of the ActionResult struct would otherwise be indistinguishable from
			// a real result.
			ActionResult<S1>? failedActionResult = source.Where((ActionResult<S1> ar) => { return !ar.Valid; }).Cast<ActionResult<S1>?>().FirstOrDefault();
			if (failedActionResult != null)
			{
				failedResult = failedActionResult.Value.CopyTo<TOut>();
			}
			else
			{
				failedResult = ActionResultHelpers.ReturnValid<TOut>(default(TOut));
			}
			// An empty source counts as all valid and returns false.
			return failedActionResult != null;
		}
	}
}
