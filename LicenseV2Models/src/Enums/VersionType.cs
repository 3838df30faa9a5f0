namespace LicenseV2Models.Enums
{
    /// <summary>
    /// Which of a product's versions a <see cref="Models.Version"/> row holds; the packet carries
    /// one of each (FrontendVersion, DatabaseVersion, GeneralVersion).
    /// </summary>
    public enum VersionType
    {
        Frontend,
        Database,
        General
    }
}
