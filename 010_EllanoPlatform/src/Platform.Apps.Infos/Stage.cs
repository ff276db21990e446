namespace Ellano.Platform.Apps.Infos
{
    /// <summary>
    /// A workflow stage; StageStatusId 3 is the status that triggers actions.
    /// </summary>
    public class Stage
    {
        public long StageId { get; set; }
        public int StageStatusId { get; set; }
    }
}
