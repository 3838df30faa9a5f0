using System.Collections.Generic;

namespace Lordenix.Data.Logging.Interfaces
{
	/// <summary>
	/// Hands each entry to the registered loggers.
	/// </summary>
	public interface ILogManager : ILog
	{
		IList<ILog> Loggers { get; set; }
	}
}
