// The SOAP client proxies of the image-upload service, one namespace per WSDL generation (the
// service's WSDL is not in the tree; these carry the members that FileUploader calls).
using System.Web.Services;
using System.Web.Services.Protocols;

namespace UploadWSDL_1_0
{
	/// <summary>
	/// The XML serializer uses public field names as element names, so these fields must keep the
	/// service's spelling. This version has AcqGuid and the later ones have AcquisitionGUID.
	/// </summary>
	public class ImageInfo
	{
		public string AcqGuid;
		public string MimeType;
	}

	public class UploadInfo
	{
		public int ID;
		public string Url;
	}

	/// <summary>
	/// Each version has its own XML namespace, so a proxy only matches the service of the same
	/// version.
	/// </summary>
	[WebServiceBinding(Name = "UploadSoap", Namespace = "http://velneto.com/PKUpload/Upload_1_0/")]
	public class Upload : SoapHttpClientProtocol
	{
		/// <summary>
		/// The SOAPAction and both namespaces must match the service's version exactly.
		/// </summary>
		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_0/InitializeUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_0/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_0/")]
		public UploadInfo InitializeUpload(string username, string password, string version, ImageInfo info)
		{
			// Invoke finds the method by this name, so the string must equal the method name.
			// Element 0 of the result is the return value.
			return (UploadInfo)Invoke("InitializeUpload", new object[] { username, password, version, info })[0];
		}

		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_0/CompleteUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_0/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_0/")]
		public void CompleteUpload(int id)
		{
			// There is no return value, so the result of Invoke is not read.
			Invoke("CompleteUpload", new object[] { id });
		}
	}
}

namespace UploadWSDL_1_1
{
	public class ImageInfo
	{
		/// <summary>
		/// From this version on the field is spelled AcquisitionGUID, unlike 1.0.
		/// </summary>
		public string AcquisitionGUID;
		public string MimeType;
	}

	public class UploadInfo
	{
		public int ID;
		public string Url;
	}

	[WebServiceBinding(Name = "UploadSoap", Namespace = "http://velneto.com/PKUpload/Upload_1_1/")]
	public class Upload : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_1/InitializeUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_1/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_1/")]
		public UploadInfo InitializeUpload(string username, string password, string version, ImageInfo info)
		{
			return (UploadInfo)Invoke("InitializeUpload", new object[] { username, password, version, info })[0];
		}

		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_1/CompleteUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_1/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_1/")]
		public void CompleteUpload(int id)
		{
			Invoke("CompleteUpload", new object[] { id });
		}
	}
}

namespace UploadWSDL_1_2
{
	public class ImageInfo
	{
		public string AcquisitionGUID;
		public string MimeType;
	}

	public class UploadInfo
	{
		public int ID;
		public string Url;
	}

	[WebServiceBinding(Name = "UploadSoap", Namespace = "http://velneto.com/PKUpload/Upload_1_2/")]
	public class Upload : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_2/InitializeUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_2/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_2/")]
		public UploadInfo InitializeUpload(string username, string password, string version, ImageInfo info)
		{
			return (UploadInfo)Invoke("InitializeUpload", new object[] { username, password, version, info })[0];
		}

		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_2/CompleteUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_2/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_2/")]
		public void CompleteUpload(int id)
		{
			Invoke("CompleteUpload", new object[] { id });
		}
	}
}

namespace UploadWSDL_1_3
{
	public class ImageInfo
	{
		public string AcquisitionGUID;
		public string MimeType;
	}

	public class UploadInfo
	{
		public int ID;
		public string Url;
	}

	[WebServiceBinding(Name = "UploadSoap", Namespace = "http://velneto.com/PKUpload/Upload_1_3/")]
	public class Upload : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_3/InitializeUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_3/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_3/")]
		public UploadInfo InitializeUpload(string username, string password, string version, ImageInfo info)
		{
			return (UploadInfo)Invoke("InitializeUpload", new object[] { username, password, version, info })[0];
		}

		[SoapDocumentMethod("http://velneto.com/PKUpload/Upload_1_3/CompleteUpload", RequestNamespace = "http://velneto.com/PKUpload/Upload_1_3/", ResponseNamespace = "http://velneto.com/PKUpload/Upload_1_3/")]
		public void CompleteUpload(int id)
		{
			Invoke("CompleteUpload", new object[] { id });
		}
	}
}

namespace PKUpload
{
	/// <summary>
	/// These add no members. They give each version's proxy a name in the PKUpload namespace.
	/// </summary>
	public class UploadWSDL_1_0_VelnetoUploadService : UploadWSDL_1_0.Upload
	{
	}

	public class UploadWSDL_1_1_VelnetoUploadService : UploadWSDL_1_1.Upload
	{
	}

	public class UploadWSDL_1_2_VelnetoUploadService : UploadWSDL_1_2.Upload
	{
	}

	public class UploadWSDL_1_3_VelnetoUploadService : UploadWSDL_1_3.Upload
	{
	}
}
