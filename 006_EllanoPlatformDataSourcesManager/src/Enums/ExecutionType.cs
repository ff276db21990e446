namespace Ellano.Platform.DataSources.Enums
{
    /// <summary>
    /// What a data API executes: a manager method (by reflection), a report, or a form save.
    /// </summary>
    public enum ExecutionType
    {
        Method = 1,
        Report = 2,
        Form = 3
    }
}
