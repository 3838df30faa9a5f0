namespace Evoflow
{
    /// <summary>
    /// Incident states numbered from one, so the default value zero matches none of them.
    /// </summary>
    public enum IncidentStatus
    {
        NotStarted = 1,
        InProgress = 2,
        Completed = 3
    }
}
