using System;

namespace PKUpload
{
	/// <summary>
	/// Uploads one image of an order to the image-upload service (WSDL 1.3, which also sends the
	/// order's desktop and mobile video URLs from its generic info). Settings come from
	/// PKUpload.config: Upload/ServerEndpoint, Upload/UserName, Upload/Password, Upload/Version.
	/// </summary>
	public class UploadModule
	{
		private const int SUCCESSFUL_RESPONSE = 200;

		/// <summary>True when the service took the file (HTTP 200).</summary>
		public bool UploadImage(EKCGENERICINFOLib.IEKCGenericInfo gi, string fileName)
		{
			ConfigReader config = ConfigReader.GetConfigReader();
			Logger logger = new Logger();
			UploadWSDL_1_3.ImageInfo info = new UploadWSDL_1_3.ImageInfo();
			info.AcquisitionGUID = Guid.NewGuid().ToString();
			info.MimeType = "image/jpeg";
			FileUploader uploader = new FileUploader(config[@"Upload/ServerEndpoint"]);
			uploader.GenericInfo = gi;
			try
			{
				int status = uploader.UploadFile(info, fileName, config[@"Upload/UserName"], config[@"Upload/Password"], config[@"Upload/Version"], logger);
				logger.LogEvent(status == SUCCESSFUL_RESPONSE ? LogLevel.Info : LogLevel.Error, String.Format("Upload of {0} ended with status {1}", fileName, status));
				return status == SUCCESSFUL_RESPONSE;
			}
			catch (Exception e)
			{
				logger.LogEvent(LogLevel.Error, String.Format("Upload of {0} failed: {1}", fileName, e.Message));
				return false;
			}
		}
	}
}
