using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace PKUpload
{
	/// <summary>
	/// A multipart/form-data request: text and file parts in the order they are added.
	/// </summary>
	internal class PartWebRequest
	{
		public enum RequestType
		{
			POST,
			PUT
		}

		private readonly string _url;
		private readonly RequestType _type;
		/// <summary>
		/// A new random boundary for each request makes it unlikely that part data contains it.
		/// </summary>
		private readonly string _boundary = "----PKUpload" + Guid.NewGuid().ToString("N");
		private readonly MemoryStream _body = new MemoryStream();
		private int _responseCode;

		public PartWebRequest(string url, RequestType type)
		{
			_url = url;
			_type = type;
		}

		public int ResponseCode
		{
			get { return _responseCode; }
		}

		public void AddBodyPart(string name, string contentType, string value)
		{
			// A null value is sent as an empty part.
			WritePart(name, null, contentType, Encoding.UTF8.GetBytes(value ?? ""));
		}

		public void AddFilePart(string name, string mimeType, string filePath)
		{
			// The whole file is read into memory. Only its name, without folders, goes into the
			// filename parameter.
			WritePart(name, Path.GetFileName(filePath), mimeType, File.ReadAllBytes(filePath));
		}

		private void WritePart(string name, string fileName, string contentType, byte[] data)
		{
			string head = "--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"" +
				(fileName == null ? "" : "; filename=\"" + fileName + "\"") + "\r\nContent-Type: " + contentType + "\r\n\r\n";
			byte[] headBytes = Encoding.UTF8.GetBytes(head);
			_body.Write(headBytes, 0, headBytes.Length);
			_body.Write(data, 0, data.Length);
			// CRLF ends the part's data before the next delimiter.
			_body.Write(new byte[] { 13, 10 }, 0, 2);
		}

		/// <summary>Sends the parts; ResponseCode then holds the HTTP status (an error status too).</summary>
		public void Execute()
		{
			// The closing delimiter is written here, so every part must be added before Execute.
			byte[] end = Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n");
			_body.Write(end, 0, end.Length);
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_url);
			req.Method = _type.ToString();
			req.ContentType = "multipart/form-data; boundary=" + _boundary;
			byte[] body = _body.ToArray();
			req.ContentLength = body.Length;
			using (Stream s = req.GetRequestStream())
				s.Write(body, 0, body.Length);
			try
			{
				using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
					_responseCode = (int)res.StatusCode;
			}
			catch (WebException e)
			{
				// Only a failure without a response, such as no connection, propagates. An HTTP
				// error status is kept in ResponseCode.
				if (e.Response == null)
					throw;
				_responseCode = (int)((HttpWebResponse)e.Response).StatusCode;
			}
		}
	}
}
