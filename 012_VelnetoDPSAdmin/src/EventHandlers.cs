/*
 * Delegate types for callbacks between the admin forms and the code that drives them; the shown
 * code has no logic, only signatures. Most take no arguments, while a few carry status text,
 * progress counts or flags. FormLaminateDownload uses FormLaminateDownloadStatusUpdateHandler_D
 * for its controller's StatusUpdate event.
 */
namespace Velneto.DPS.Admin
{
	public delegate void FormSelectAdminFunctionHandler_D(FormSelectAdminFunction.ActionCodes code);
	public delegate void FormAdditionalFunctionsHandler_D(FormAdditionalFunctions.ActionCodes code);
	public delegate void FormSetupPasswordHandler_D(bool existingPassword);
	public delegate void FormSetupVersionHandler_D();
	public delegate void FormSetupWiFiHandler_D();
	public delegate void FormSetupMailSettingsHandler_D();
	public delegate void FormSetupAdminRCHandler_D();
	public delegate void FormSetupUpdateHandler_D();
	public delegate void FormSetupServicesHandler_D();
	public delegate void FormSetupDateTimeHandler_D();
	public delegate void FormActivityDateHandler_D();
	public delegate void FormCheckExistingUpdateHandler_D();
	public delegate void FormRemoteUpdateHandler_D();
	public delegate void FormSetupOutputProfilesHandler_D();
	public delegate void FormUploadDebugLogsHandler_D();
	public delegate void FormSyncPhotosHandler_D();
	public delegate void FormViewPhotosHandler_D();
	public delegate void FormDownloadStatusHandler_D();
	public delegate void FormLaminateDownloadHandler_D();
	/// <summary>
	/// FormLaminateDownload uses this type twice: to subscribe to its controller's StatusUpdate
	/// event, and to re-post that same handler onto the UI thread through BeginInvoke.
	/// </summary>
	public delegate void FormLaminateDownloadStatusUpdateHandler_D(string update);
	public delegate void FormInstallStatusExUpdateHandler_D(string strCaption, string strIconFile, int nIconStatus, int nTaskCompleted, int nTaskTotal);
	public delegate void FormInstallStatusUpdateHandler_D(string update);
	/// <summary>
	/// The completed and total task counts travel with the text, so the receiver can show progress.
	/// </summary>
	public delegate void FormDownloadStatusUpdateHandler_D(string update, int nTaskCompleted, int nTaskTotal);
	public delegate void FormServiceStatusUpdateHandler_D(string update);
	public delegate void FormNetworkValidationUIHandler_D(bool adapterFlag, bool ipFlag, bool linkFlag);
	public delegate void FormSecureCheckUpdateHandler_D();
	public delegate void FormInstallMediaHandler_D();
	public delegate void FormDellSoftwareRestoreHandler_D();
	public delegate void FormUpgradeRecoveryHandler_D();
	public delegate void FormScrubDiagnosticHandler_D();

	// event handler for subfunction d/w resize
	public delegate void SubFunctionResizedHandler(bool bHide);
}
