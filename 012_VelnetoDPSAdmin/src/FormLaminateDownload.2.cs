namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Reports download status as a single text message.
    /// </summary>
    public delegate void FormLaminateDownloadStatusUpdateHandler_D(string status);
}
