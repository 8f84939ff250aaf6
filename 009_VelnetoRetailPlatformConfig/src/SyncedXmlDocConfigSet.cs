namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// SyncedXmlDocConfigSet extends the XmlDocConfigSet class so that access
    /// to the configset is always synchronized across processes, and the
    /// configset is reloaded when its file has changed since the last load.
    /// </summary>
    internal class SyncedXmlDocConfigSet : XmlDocConfigSet
    {
        /// <summary>
        /// Forces cross-process locking and reload checks whatever the definition's options say.
        /// </summary>
        protected override bool SyncMultiProcess { get { return true; } }
    }
}
