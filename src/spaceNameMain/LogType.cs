namespace spaceNameMain
{
    /// <summary>
    /// Kind of a ClassMain.Log line: Error lines are always written, Info lines only with tracelog.cfg.
    /// </summary>
    public enum LogType
    {
        Info,
        Error
    }
}
