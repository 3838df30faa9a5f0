/*
 * Opens a connection to a network share through the Windows WNet API in the constructor and
 * cancels it in Dispose, so a using block keeps the share reachable for its body.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace Lordenix.Data.Files.Documents
{
	/// <summary>
	/// Connects to a network share with the given credentials for as long as the instance lives;
	/// Dispose disconnects.
	/// </summary>
	public class NetworkConnection : IDisposable
	{
		/// <summary>
		/// RESOURCETYPE_DISK in the Windows NETRESOURCE structure.
		/// </summary>
		private const int ResourceTypeDisk = 1;

		private readonly string networkName;

		public NetworkConnection(string networkName, NetworkCredential credentials)
		{
			this.networkName = networkName;

			var netResource = new NetResource
			{
				Type = ResourceTypeDisk,
				RemoteName = networkName
			};

			// A domain, when given, is prefixed as Domain\UserName.
			var userName = string.IsNullOrEmpty(credentials.Domain)
				? credentials.UserName
				: credentials.Domain + "\\" + credentials.UserName;

			// A non-zero result is a Win32 error code, thrown with the share name.
			var result = WNetAddConnection2(netResource, credentials.Password, userName, 0);

			if (result != 0)
			{
				throw new Win32Exception(result, "Error connecting to remote share " + networkName);
			}
		}

		public void Dispose()
		{
			// Force is true, so the connection is cancelled even while files on it are open.
			WNetCancelConnection2(networkName, 0, true);
		}

		[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
		private static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);

		[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
		private static extern int WNetCancelConnection2(string name, int flags, bool force);

		/// <summary>
		/// Field order and Unicode strings must match the Windows NETRESOURCE layout, because the
		/// object is marshalled to mpr.dll as is.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private class NetResource
		{
			public int Scope;
			public int Type;
			public int DisplayType;
			public int Usage;
			public string LocalName;
			public string RemoteName;
			public string Comment;
			public string Provider;
		}
	}
}
