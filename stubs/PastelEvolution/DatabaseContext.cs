// Stand-in for the Evolution ERP SDK (namespace Pastel.Evolution): the ERP is a host program that
// can't be had. Only the members the Evolution library calls are here. The SDK needs a registered
// serial number and authorisation code; this stand-in has no way to register one, so Initialise
// always refuses and every call that needs the ERP's data reports that the context is not
// initialised.
using System;

namespace Pastel.Evolution
{
	public static class DatabaseContext
	{
		public static bool IsInitialised { get; private set; }

		public static Agent CurrentAgent { get; set; }

		public static bool InTransaction { get; private set; }

		public static void Initialise(string businessConnectionString, string commonConnectionString, string serialNumber, string authCode)
		{
			IsInitialised = false;
			throw new LicenceException("The SDK serial number and authorisation code were not accepted.");
		}

		public static void BeginTran()
		{
			EnsureInitialised();
			InTransaction = true;
		}

		public static void CommitTran()
		{
			EnsureInitialised();
			InTransaction = false;
		}

		public static void RollbackTran()
		{
			InTransaction = false;
		}

		internal static void EnsureInitialised()
		{
			if (!IsInitialised)
			{
				throw new InvalidOperationException("The database context has not been initialised.");
			}
		}
	}

	public class LicenceException : Exception
	{
		public LicenceException(string message) : base(message)
		{
		}
	}
}
