namespace Lordenix.Data.Files.Documents
{
	/// <summary>
	/// What the user may do with the documents of a DocumentManager.
	/// </summary>
	public class DocumentPermissions
	{
		public bool CanEdit { get; set; }
	}
}
