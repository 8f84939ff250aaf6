namespace Velneto.RetailPlatform.Logging
{
    /// <summary>How much a logger writes; a higher level writes more (Debug, 4, writes everything).</summary>
    public enum LoggingLevel
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Debug = 4
    }
}
