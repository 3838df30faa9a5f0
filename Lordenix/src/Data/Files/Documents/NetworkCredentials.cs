namespace Lordenix.Data.Files.Documents
{
	/// <summary>
	/// Account used to reach a document share; a blank Domain means the account's own domain.
	/// </summary>
	public class NetworkCredentials
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }
	}
}
