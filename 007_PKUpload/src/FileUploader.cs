/*
 * Uploads one file through a three-step web-service exchange, for any of the four generated
 * service versions 1.0 to 1.3. UploadFile picks the version from the runtime type of the image
 * info. PrepareUpload calls InitializeUpload on that version's service at the configured endpoint
 * and gets back an upload info holding an ID and a POST URL. SendFile posts the ID and the file to
 * that URL, and ConcludeUpload asks the service to complete the upload. The logger handed to
 * UploadFile is stored in a field that all three steps use, so they depend on UploadFile running
 * first.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;

namespace PKUpload
{
	/// <summary>
	/// Holds one service endpoint; each UploadFile call runs a full initialize, send and complete
	/// cycle against it.
	/// </summary>
	internal class FileUploader
	{
		#region Private Members
		private const int SUCCESSFUL_RESPONSE = 200;
		private string _endpoint;
		private string _id;
		/// <summary>
		/// Assigned only by UploadFile; the private methods dereference it without checking.
		/// </summary>
		private Logger _logger;
		#endregion

		#region Constructors
		/// <summary>
		/// The endpoint becomes the Url of every service object created here, both for initializing
		/// and for completing.
		/// </summary>
		public FileUploader(string endpoint)
		{
			this._endpoint = endpoint;
			this._id = "";
		}
		#endregion

		#region Public Methods
		/// <summary>The order's generic info; the 1.3 upload sends its video URLs.</summary>
		public EKCGENERICINFOLib.IEKCGenericInfo GenericInfo;

		public String ID
		{
			get { return _id; }
			set { this._id = value; }
		}

		/// <summary>
		/// Returns the HTTP status of the POST. If imageInfo matches none of the four types,
		/// PrepareUpload returns null, no request is sent, ConcludeUpload makes no service call,
		/// and the result is -1. No exceptions are caught here, so a failure during initialization
		/// or the POST also skips ConcludeUpload.
		/// </summary>
		public int UploadFile(Object imageInfo, String filename, String username, String pwd, String version, Logger logger)
		{
			_logger = logger;
			Object uploadInfo = null;
			if (imageInfo is UploadWSDL_1_0.ImageInfo) {
				uploadInfo = this.PrepareUpload(imageInfo, username, pwd, version);
			} else if (imageInfo is UploadWSDL_1_1.ImageInfo) {
				_logger.LogEvent(LogLevel.Debug, "Preparing Upload");
				UploadWSDL_1_1.UploadInfo upinfo = new UploadWSDL_1_1.UploadInfo();
				uploadInfo = (UploadWSDL_1_1.UploadInfo)this.PrepareUpload(imageInfo, username, pwd, version);
			} else if (imageInfo is UploadWSDL_1_2.ImageInfo) {
				_logger.LogEvent(LogLevel.Debug, "Preparing Upload");
				UploadWSDL_1_2.UploadInfo upinfo = new UploadWSDL_1_2.UploadInfo();
				uploadInfo = (UploadWSDL_1_2.UploadInfo)this.PrepareUpload(imageInfo, username, pwd, version);
			} else if (imageInfo is UploadWSDL_1_3.ImageInfo) {
				_logger.LogEvent(LogLevel.Debug, "Preparing Upload");
				UploadWSDL_1_3.UploadInfo upinfo = new UploadWSDL_1_3.UploadInfo();
				uploadInfo = (UploadWSDL_1_3.UploadInfo)this.PrepareUpload(imageInfo, username, pwd, version);
			}
			// This value stays at -1 only when the image info type is unrecognised.
			int responseCode = -1;
			if (imageInfo is UploadWSDL_1_0.ImageInfo) {
				responseCode = this.SendFile(filename, ((UploadWSDL_1_0.ImageInfo)imageInfo).MimeType, uploadInfo);
			} else if (imageInfo is UploadWSDL_1_1.ImageInfo) {
				_logger.LogEvent(LogLevel.Debug, "Sending File");
				responseCode = this.SendFile(filename, ((UploadWSDL_1_1.ImageInfo)imageInfo).MimeType, uploadInfo);
			} else if (imageInfo is UploadWSDL_1_2.ImageInfo) {
				_logger.LogEvent(LogLevel.Debug, "Sending File");
				responseCode = this.SendFile(filename, ((UploadWSDL_1_2.ImageInfo)imageInfo).MimeType, uploadInfo);
			} else if (imageInfo is UploadWSDL_1_3.ImageInfo) {
				_logger.LogEvent(LogLevel.Debug, "Sending File");
				responseCode = this.SendFile(filename, ((UploadWSDL_1_3.ImageInfo)imageInfo).MimeType, uploadInfo);
			}
			// Completion is requested whatever status the POST returned, including non-200 codes.
			this.ConcludeUpload(uploadInfo);
			return responseCode;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Builds a service object for the image's version, points it at the endpoint, and sends
		/// the credentials, version string and image info to InitializeUpload. The UploadInfo the
		/// server returns supplies the ID and URL that SendFile and ConcludeUpload use. For an
		/// unrecognised type, the result is null.
		/// </summary>
		private Object PrepareUpload(Object image, String username, String pwd, String version)
		{
			if (image is UploadWSDL_1_0.ImageInfo){ _logger.LogEvent(LogLevel.Debug, "Initializing upload for image " + ((UploadWSDL_1_0.ImageInfo)image).AcqGuid); }
			else if (image is UploadWSDL_1_1.ImageInfo){ _logger.LogEvent(LogLevel.Debug, "Initializing upload for image " + ((UploadWSDL_1_1.ImageInfo)image).AcquisitionGUID); }
			else if (image is UploadWSDL_1_2.ImageInfo){ _logger.LogEvent(LogLevel.Debug, "Initializing upload for image " + ((UploadWSDL_1_2.ImageInfo)image).AcquisitionGUID); }
			else if (image is UploadWSDL_1_3.ImageInfo){ _logger.LogEvent(LogLevel.Debug, "Initializing upload for image " + ((UploadWSDL_1_3.ImageInfo)image).AcquisitionGUID); }

			Object service = null;
			Object uploadInfo = null;
			if (image is UploadWSDL_1_0.ImageInfo) {
				// The new object is used through its version's Upload type, which provides both
				// its Url and InitializeUpload.
				service = new UploadWSDL_1_0_VelnetoUploadService();
				((UploadWSDL_1_0.Upload)service).Url = this._endpoint;
				uploadInfo = new UploadWSDL_1_0.UploadInfo();
				uploadInfo = ((UploadWSDL_1_0.Upload)service).InitializeUpload(username, pwd, version, (UploadWSDL_1_0.ImageInfo)image);
			} else if (image is UploadWSDL_1_1.ImageInfo) {
				service = new UploadWSDL_1_1_VelnetoUploadService();
				((UploadWSDL_1_1.Upload)service).Url = this._endpoint;
				uploadInfo = new UploadWSDL_1_1.UploadInfo();
				uploadInfo = ((UploadWSDL_1_1.Upload)service).InitializeUpload(username, pwd, version, (UploadWSDL_1_1.ImageInfo)image);
			} else if (image is UploadWSDL_1_2.ImageInfo) {
				service = new UploadWSDL_1_2_VelnetoUploadService();
				((UploadWSDL_1_2.Upload)service).Url = this._endpoint;
				uploadInfo = new UploadWSDL_1_2.UploadInfo();
				uploadInfo = ((UploadWSDL_1_2.Upload)service).InitializeUpload(username, pwd, version, (UploadWSDL_1_2.ImageInfo)image);
			} else if (image is UploadWSDL_1_3.ImageInfo) {
				service = new UploadWSDL_1_3_VelnetoUploadService();
				((UploadWSDL_1_3.Upload)service).Url = this._endpoint;
				uploadInfo = new UploadWSDL_1_3.UploadInfo();
				uploadInfo = ((UploadWSDL_1_3.Upload)service).InitializeUpload(username, pwd, version, (UploadWSDL_1_3.ImageInfo)image);
			}
			
			// The ID logged here is the one assigned by the server, not one produced locally.
			if(image is UploadWSDL_1_0.ImageInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Upload successfully initialized for image {0}; upload ID = {1}", ((UploadWSDL_1_0.ImageInfo)image).AcqGuid, ((UploadWSDL_1_0.UploadInfo)uploadInfo).ID)); }
			else if(image is UploadWSDL_1_1.ImageInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Upload successfully initialized for image {0}; upload ID = {1}", ((UploadWSDL_1_1.ImageInfo)image).AcquisitionGUID, ((UploadWSDL_1_1.UploadInfo)uploadInfo).ID)); }
			else if(image is UploadWSDL_1_2.ImageInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Upload successfully initialized for image {0}; upload ID = {1}", ((UploadWSDL_1_2.ImageInfo)image).AcquisitionGUID, ((UploadWSDL_1_2.UploadInfo)uploadInfo).ID)); }
			else if(image is UploadWSDL_1_3.ImageInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Upload successfully initialized for image {0}; upload ID = {1}", ((UploadWSDL_1_3.ImageInfo)image).AcquisitionGUID, ((UploadWSDL_1_3.UploadInfo)uploadInfo).ID)); }
			return uploadInfo;
		}
		
		/// <summary>
		/// Builds a POST request to the URL that initialization returned. It adds the upload ID as
		/// a text part, adds two URL parts for version 1.3, and finally adds the file under the
		/// part name "file" with the caller's MIME type. The request then runs, and the method
		/// returns its ResponseCode. The measured time covers building and executing the request.
		/// </summary>
		private int SendFile(String filename, String mimeType, Object uploadInfo)
		{
			TimeSpan tsTimeSpan = new TimeSpan(0);
			DateTime dtStartTime = System.DateTime.Now;			
			PartWebRequest req = null;
			String desktopUrl = "";
			String mobileUrl = "";
			if (uploadInfo is UploadWSDL_1_0.UploadInfo) {
				_logger.LogEvent(LogLevel.Debug, String.Format("Beginning POST for upload {0}", ((UploadWSDL_1_0.UploadInfo)uploadInfo).ID));
				req = new PartWebRequest(((UploadWSDL_1_0.UploadInfo)uploadInfo).Url, PartWebRequest.RequestType.POST);
				req.AddBodyPart("UploadID", "text/plain", ((UploadWSDL_1_0.UploadInfo)uploadInfo).ID.ToString());
			} else if (uploadInfo is UploadWSDL_1_1.UploadInfo) {
				_logger.LogEvent(LogLevel.Debug, String.Format("Beginning POST for upload {0}", ((UploadWSDL_1_1.UploadInfo)uploadInfo).ID));
				req = new PartWebRequest(((UploadWSDL_1_1.UploadInfo)uploadInfo).Url, PartWebRequest.RequestType.POST);
				req.AddBodyPart("UploadID", "text/plain", ((UploadWSDL_1_1.UploadInfo)uploadInfo).ID.ToString());
			} else if (uploadInfo is UploadWSDL_1_2.UploadInfo) {
				_logger.LogEvent(LogLevel.Debug, String.Format("Beginning POST for upload {0}", ((UploadWSDL_1_2.UploadInfo)uploadInfo).ID));
				req = new PartWebRequest(((UploadWSDL_1_2.UploadInfo)uploadInfo).Url, PartWebRequest.RequestType.POST);
				req.AddBodyPart("UploadID", "text/plain", ((UploadWSDL_1_2.UploadInfo)uploadInfo).ID.ToString());
			} else if (uploadInfo is UploadWSDL_1_3.UploadInfo) {
				_logger.LogEvent(LogLevel.Debug, String.Format("Beginning POST for upload {0}", ((UploadWSDL_1_3.UploadInfo)uploadInfo).ID));
				req = new PartWebRequest(((UploadWSDL_1_3.UploadInfo)uploadInfo).Url, PartWebRequest.RequestType.POST);
				req.AddBodyPart("UploadID", "text/plain", ((UploadWSDL_1_3.UploadInfo)uploadInfo).ID.ToString());
				// Only version 1.3 also sends the desktop and mobile video URLs. They are read
				// from the caller's generic info.
				EKCGENERICINFOLib.IEKCGenericInfo gi = GenericInfo;
				// GenericInfo must be assigned before a 1.3 upload, and both values must be
				// present, since each result is converted with ToString.
				desktopUrl = gi.GetValue("DesktopUrl").ToString();
				mobileUrl = gi.GetValue("MobileUrl").ToString();
				req.AddBodyPart("FullSizeVideoUrl", "text/plain", desktopUrl);
				req.AddBodyPart("MobileVideoURL", "text/plain", mobileUrl);
			}
			// The file part is added after the text parts, so it is always the last part of the
			// body.
			req.AddFilePart("file", mimeType, filename);
			req.Execute();
			int response = req.ResponseCode;
			// The elapsed time runs from before the request is built until after the response code
			// is read.
			tsTimeSpan = System.DateTime.Now.Subtract(dtStartTime);

			// Seconds is only the seconds component of the span, so a POST taking 75 seconds is
			// logged as 15.
			if(uploadInfo is UploadWSDL_1_0.UploadInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Concluded POST for upload {0}.  Time taken = {1} seconds", ((UploadWSDL_1_0.UploadInfo)uploadInfo).ID, tsTimeSpan.Seconds)); }
			else if(uploadInfo is UploadWSDL_1_1.UploadInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Concluded POST for upload {0}.  Time taken = {1} seconds", ((UploadWSDL_1_1.UploadInfo)uploadInfo).ID, tsTimeSpan.Seconds)); }
			else if(uploadInfo is UploadWSDL_1_2.UploadInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Concluded POST for upload {0}.  Time taken = {1} seconds", ((UploadWSDL_1_2.UploadInfo)uploadInfo).ID, tsTimeSpan.Seconds)); }
			else if(uploadInfo is UploadWSDL_1_3.UploadInfo){ _logger.LogEvent(LogLevel.Debug, String.Format("Concluded POST for upload {0}.  Time taken = {1} seconds", ((UploadWSDL_1_3.UploadInfo)uploadInfo).ID, tsTimeSpan.Seconds)); }

			return response;
		}
		
		/// <summary>
		/// Sends only the upload ID to CompleteUpload, through a single 1.0 service object whatever
		/// version initialized the upload.
		/// </summary>
		private void ConcludeUpload(Object uploadInfo)
		{
			if(uploadInfo is UploadWSDL_1_0.UploadInfo){ _logger.LogEvent(LogLevel.Debug, "Concluding upload " + ((UploadWSDL_1_0.UploadInfo)uploadInfo).ID); }
			else if(uploadInfo is UploadWSDL_1_1.UploadInfo){ _logger.LogEvent(LogLevel.Debug, "Concluding upload " + ((UploadWSDL_1_1.UploadInfo)uploadInfo).ID); }
			else if(uploadInfo is UploadWSDL_1_2.UploadInfo){ _logger.LogEvent(LogLevel.Debug, "Concluding upload " + ((UploadWSDL_1_2.UploadInfo)uploadInfo).ID); }
			else if(uploadInfo is UploadWSDL_1_3.UploadInfo){ _logger.LogEvent(LogLevel.Debug, "Concluding upload " + ((UploadWSDL_1_3.UploadInfo)uploadInfo).ID); }

			// The 1.0 service is used for every version; each branch passes it the ID taken from
			// that version's UploadInfo.
			UploadWSDL_1_0.Upload service = new UploadWSDL_1_0.Upload();
			service.Url = this._endpoint;
			if(uploadInfo is UploadWSDL_1_0.UploadInfo) {
				service.CompleteUpload(((UploadWSDL_1_0.UploadInfo)uploadInfo).ID);
				_logger.LogEvent(LogLevel.Debug, "Upload " + ((UploadWSDL_1_0.UploadInfo)uploadInfo).ID + " concluded.");
			} else if(uploadInfo is UploadWSDL_1_1.UploadInfo) {
				service.CompleteUpload(((UploadWSDL_1_1.UploadInfo)uploadInfo).ID);
				_logger.LogEvent(LogLevel.Debug, "Upload " + ((UploadWSDL_1_1.UploadInfo)uploadInfo).ID + " concluded.");
			} else if(uploadInfo is UploadWSDL_1_2.UploadInfo) {
				service.CompleteUpload(((UploadWSDL_1_2.UploadInfo)uploadInfo).ID);
				_logger.LogEvent(LogLevel.Debug, "Upload " + ((UploadWSDL_1_2.UploadInfo)uploadInfo).ID + " concluded.");
			} else if(uploadInfo is UploadWSDL_1_3.UploadInfo) {
				service.CompleteUpload(((UploadWSDL_1_3.UploadInfo)uploadInfo).ID);
				_logger.LogEvent(LogLevel.Debug, "Upload " + ((UploadWSDL_1_3.UploadInfo)uploadInfo).ID + " concluded.");
			}
		}
		#endregion
	}
}
