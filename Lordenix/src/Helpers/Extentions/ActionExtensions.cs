/*
 * Wraps a two-argument action so that a burst of calls runs it once. The run uses the last call's
 * arguments and happens after milliseconds pass with no newer call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lordenix.Helpers.Extentions
{
  public static class ActionExtensions
  {
    public static Action<T, T1> Debounce<T, T1>(this Action<T, T1> func, int milliseconds = 300)
    {
      int last = 0;
      return (T arg1, T1 arg2) =>
        {
          int current = Interlocked.Increment(ref last);
          Task.Delay(milliseconds).ContinueWith(task =>
            {
              if (current == last) func(arg1, arg2);
              task.Dispose();
            });
        };
    }
  }
}
