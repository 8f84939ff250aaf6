/*
 * Wraps the photobook web service's HTTP endpoints under a base URL: signing in for a token,
 * uploading images as multipart form data, creating a personalization from image IDs, and creating
 * and reading renders. Each call makes a synchronous web request, sends the token in an x-token
 * header and parses the JSON reply with Newtonsoft.Json into the small data classes. Failures do
 * not throw to the caller: each method catches, records the message in ErrorMessage, sets IsError
 * and returns false or null. Successful uploads collect in an instance list that callers pass back
 * to CreatePersonalization. The expected order is therefore sign in, upload, personalize, render,
 * then poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Velneto.CALBELOR.UploadPhotobookEngine
{
      

    /// <summary>
    /// Sign-in reply; only Token is read.
    /// </summary>
    public class UploadToken 
    {
        public string Token { get; set; }
        public string Expires { get; set; }
        public string User { get; set; }
    }
    /// <summary>
    /// The uploaded-image list grows with each successful UploadImage, and nothing in this class
    /// empties it, so a new instance starts with no images.
    /// </summary>
    public class UploadPhotobookEngine
    {
        private string _baseUrl;
        private string _emailAddr;
        private string _password;
        /// <summary>
        /// Set only by UploadImages; the other methods take the token as a parameter.
        /// </summary>
        private string _currentToken;
        private bool _isAuthenticated;
        private string _personalizationId;
        private string _renderId;

        public UploadPhotobookEngine()
        { }
        /// <summary>
        /// The base URL prefixes the personalization, render and image endpoints. The stored
        /// credentials are used only by UploadImages.
        /// </summary>
        public UploadPhotobookEngine(string url, string email, string password)
        {
            this._baseUrl = url;
            this._emailAddr = email;
            this._password = password;
        }
        
      /// <summary>
      /// Posts the form-encoded email and password with a fixed view,render scope to the given URL
      /// and returns the reply's Token field. Both values are escaped with Uri.EscapeDataString,
      /// and null counts as empty. Whenever false is returned, token is null.
      /// </summary>
      public bool Authenticate(string url, string email, string password, out string token)
      {
          token = null;
          bool returnValue = true;
          try
          {
              System.Net.WebRequest req = System.Net.WebRequest.Create(url);
              string result = null;
              req.Method = "POST";
              req.ContentType = "application/x-www-form-urlencoded";
              string postData = "email=" + Uri.EscapeDataString(email ?? "") + "&password=" + Uri.EscapeDataString(password ?? "") + "&scope=view,render";
              byte[] sentData = System.Text.Encoding.UTF8.GetBytes(postData);
              // This is the UTF-8 byte count, which can exceed the character count when the input
              // is not ASCII.
              req.ContentLength = sentData.Length;
              using (System.IO.Stream sendStream = req.GetRequestStream())
              {
                  sendStream.Write(sentData, 0, sentData.Length);
              }
              using (System.Net.HttpWebResponse res = req.GetResponse() as System.Net.HttpWebResponse)
              {
                  using (System.IO.StreamReader sr = new System.IO.StreamReader(res.GetResponseStream()))
                  {
                      result = sr.ReadToEnd();
                  }
              }

              // A malformed reply makes this throw, and an empty one yields null so that reading
              // Token throws; both cases end in the catch.
              UploadToken tokenObject = Newtonsoft.Json.JsonConvert.DeserializeObject<UploadToken>(result);

              token = tokenObject.Token;
             
          }
          catch (Exception x)
          {
              this.IsError = true;
              this.ErrorMessage = x.Message;
              returnValue = false;
          }
          return returnValue;
      }
         /// <summary>
         /// Images returns this same list, so callers see later additions.
         /// </summary>
         private List<UploadedImage> _images = new List<UploadedImage>();
        public List<UploadedImage> Images
        { get { return _images; } }
        public string Token
        { get { return _currentToken; } }

        public string PersonalizationId
        {
            get { return _personalizationId; }
            set { _personalizationId = value; }
        }

        public string RenderId
        {
            get { return _renderId; }
            set { _renderId = value; }
        }
      /// <summary>
      /// Posts images=ID1,ID2,... to /api/personalizations. The loop adds a comma after every ID
      /// except the last: with three images, index runs 1, 2, 3 and commas follow only the first
      /// two. Returns the parsed reply with its raw JSON, or null with ErrorMessage set.
      /// </summary>
      public RenderPersonalization CreatePersonalization(List<UploadedImage>images, string token, out string json)
      {
          RenderPersonalization retVal = null;
          json = "";
          try
          {
              string imageList = "images=";

              int index = 1;
              foreach (UploadedImage img in images)
              { 
                    imageList += img.ID;
                  if(index < images.Count)
                    imageList += ",";

                  index++;
              }
                
              string url = _baseUrl + "/api/personalizations";
              System.Net.HttpWebRequest req = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
              req.KeepAlive = true;
              req.Method = "POST";
              req.ContentType = "application/x-www-form-urlencoded";
              req.Headers.Add("x-token", token);
              byte[] sentData = System.Text.Encoding.UTF8.GetBytes(imageList);
              req.ContentLength = sentData.Length;
              using (System.IO.Stream sendStream = req.GetRequestStream())
              {
                  sendStream.Write(sentData, 0, sentData.Length);
              }
              string result = null;
              using (System.Net.HttpWebResponse sendRes = req.GetResponse() as System.Net.HttpWebResponse)
              {

                  using (System.IO.StreamReader sr = new System.IO.StreamReader(sendRes.GetResponseStream()))
                  {
                      result = sr.ReadToEnd();
                  }
              }

              retVal = Newtonsoft.Json.JsonConvert.DeserializeObject<RenderPersonalization>(result);
              json = result;
              return retVal;
          }
          catch (Exception e)
          {
              this.IsError = true;
              this.ErrorMessage = e.Message;
          }
          return null;
      }
      /// <summary>
      /// GETs /api/renders/{renderId} for the render's current state. It returns null on any
      /// failure and leaves json empty.
      /// </summary>
      public Render RetrieveRender(string renderId,string token, out string json)
      {
          Render retVal = null;
          json = "";
          try
          {
              string url = _baseUrl + "/api/renders/"+renderId;
              System.Net.HttpWebRequest req = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
              req.KeepAlive = true;
              req.Method = "GET";
              req.ContentType = "application/x-www-form-urlencoded";
              req.Headers.Add("x-token", token);
              req.ContentLength = 0;
              string result = null;
              using (System.Net.HttpWebResponse sendRes = req.GetResponse() as System.Net.HttpWebResponse)
              {
                  using (System.IO.StreamReader sr = new System.IO.StreamReader(sendRes.GetResponseStream()))
                  {
                      result = sr.ReadToEnd();
                  }
              }

              retVal = Newtonsoft.Json.JsonConvert.DeserializeObject<Render>(result);
              json = result;
              return retVal;
          }
          catch (Exception e)
          {
              this.IsError = true;
              this.ErrorMessage = e.Message;
              return retVal;
          }
      }
      /// <summary>
      /// Posts the personalization, product and format, with a fixed thumbnail value of 10.5, to
      /// /api/renders. The values are joined into the body as given and encoded as ASCII. Returns
      /// the new render, or null on failure.
      /// </summary>
      public Render CreateRender(string personalizationId, string product, string format, string token, out string json)
      {
          Render retVal = null;
          json = "";
          try
          {
              string url = _baseUrl + "/api/renders";
              System.Net.HttpWebRequest req = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
              req.KeepAlive = true;
              req.Method = "POST";
              req.ContentType = "application/x-www-form-urlencoded";
              req.Headers.Add("x-token", token);
                                             
              string postData = "personalization=" + personalizationId + "&product=" + product + "&format=" + format + "&thumbnail=10.5";
              byte[] sentData = System.Text.Encoding.ASCII.GetBytes(postData);
              req.ContentLength = sentData.Length;
              using (System.IO.Stream sendStream = req.GetRequestStream())
              {
                  sendStream.Write(sentData, 0, sentData.Length);
              }
              string result = null;
              using (System.Net.HttpWebResponse sendRes = req.GetResponse() as System.Net.HttpWebResponse)
              {
                  using (System.IO.StreamReader sr = new System.IO.StreamReader(sendRes.GetResponseStream()))
                  {
                      result = sr.ReadToEnd();
                  }
              }

              retVal = Newtonsoft.Json.JsonConvert.DeserializeObject<Render>(result);
              json = result;
              return retVal;
          }
          catch (Exception e)
          {
              this.IsError = true;
              this.ErrorMessage = e.Message;
              return retVal;
          }
      }

      /// <summary>
      /// Sends one file as the single part named "original" of a multipart form, labelled
      /// original.jpg and image/jpeg whatever the file is. The file is read whole into memory.
      /// Returns true only when the reply was read and parsed, and the parsed image is then added
      /// to the list.
      /// </summary>
      public bool UploadImage(string url, string token, string file)
      {
          bool result = false;
          try
          {

              //.............load file into buffer.........................
              System.IO.FileStream fileStream = System.IO.File.OpenRead(file);
              byte[] buffer = new byte[fileStream.Length];
              fileStream.Read(buffer, 0, buffer.Length);
              fileStream.Close();
              //time to multiplex.........................
              string boundry = "----------------------------623e8f68279f";
              string postData = "--" + boundry + "\r\n"
                  + "Content-Disposition: form-data; name=\"original\"; filename=\"original.jpg\"\r\n"
                  + "Content-Type: image/jpeg\r\n"
                  + "\r\n"; 

              string postEnd = "\r\n--" + boundry + "--\r\n";

              byte[] postBuffer = System.Text.Encoding.ASCII.GetBytes(postData);
              byte[] postEndBuffer = System.Text.Encoding.ASCII.GetBytes(postEnd);

              System.Net.HttpWebRequest req = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
              req.Method = "POST";
              req.ContentType = "multipart/form-data; boundary=" + boundry;   // boundry
              // Must equal the bytes written below: preamble, file, then closing boundary. For a
              // 1,000-byte file it is 1,000 plus the ASCII byte counts of the two strings around
              // it.
              req.ContentLength = postBuffer.Length + buffer.Length + postEndBuffer.Length;
              System.Reflection.Assembly a = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly();
              // GetEntryAssembly is null when the code is hosted by unmanaged COM; this assembly
              // names the agent then.
              req.UserAgent = a.GetName().Name + " " + a.GetName().Version.ToString();
              req.Headers.Add("X-Token", token);
              req.KeepAlive = true;
              using (System.IO.Stream postStream = req.GetRequestStream())
              {
                    postStream.Write(postBuffer, 0, postBuffer.Length);
                    postStream.Write(buffer, 0, buffer.Length);
                    postStream.Write(postEndBuffer, 0, postEndBuffer.Length);
              }
              string myResult = null;
              using (System.Net.HttpWebResponse res = req.GetResponse() as System.Net.HttpWebResponse)
              {

                  using (System.IO.StreamReader sr = new System.IO.StreamReader(res.GetResponseStream()))
                  {
                      myResult = sr.ReadToEnd();
                  }
              }

              // Appended in upload order; SymeRia passes this list to CreatePersonalization.
              UploadedImage image = Newtonsoft.Json.JsonConvert.DeserializeObject<UploadedImage>(myResult);
              this._images.Add(image);
              result = true;

          }
          catch (Exception x)
          {
              this.IsError = true;
              this.ErrorMessage = x.Message;
              return result;
          }

          return result;
      }
       /// <summary>
       /// GETs /api/images/{id}; returns the parsed image, or null on failure.
       /// </summary>
       public UploadedImage GetUploadedImage(string id, string token)
      {
           UploadedImage image = new UploadedImage();
          try
          {
               string url = _baseUrl + "/api/images/" + id;
              System.Net.HttpWebRequest req = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
              req.KeepAlive = true;
              req.Method = "GET";
              req.Headers.Add("x-token", token);
              req.ContentLength = 0;
              string result = null;
              using (System.Net.HttpWebResponse sendRes = req.GetResponse() as System.Net.HttpWebResponse)
              {
                  using (System.IO.StreamReader sr = new System.IO.StreamReader(sendRes.GetResponseStream()))
                  {
                      result = sr.ReadToEnd();
                  }
              }
              image = Newtonsoft.Json.JsonConvert.DeserializeObject<UploadedImage>(result);
              return image;
          }
          catch (Exception x)
          {
              this.IsError = true;
              this.ErrorMessage = x.Message;
              return null;
          }
      }
        /// <summary>
        /// Set by the catch of each failing method. Nothing here resets them, so they describe the
        /// latest failure since the instance was created.
        /// </summary>
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        //convenience method


         public bool UploadImages(string path)
      {
          try
          {
              // Lists only the files directly in the folder, not subfolders, before signing in, so
              // a bad path fails without contacting the service. The return value is the sign-in
              // result alone; failures of individual uploads show only in IsError and
              // ErrorMessage.
              string[] files = System.IO.Directory.GetFiles(path);

             
              string url = _baseUrl + "/api/auth";
              bool result = true;
              string currentToken = null;
              // The chained assignment stores the sign-in result in both result and
              // _isAuthenticated. The token is kept in _currentToken only after a successful
              // sign-in.
              if ((result = this._isAuthenticated = this.Authenticate(url, this._emailAddr, this._password, out currentToken)) == true)
              {
                  this._currentToken = currentToken;
                  string imageUrl = _baseUrl + "/api/images";
                  foreach (string file in files)
                  {
                      this.UploadImage(imageUrl,currentToken, file);
                  }
              }
              return result;
          }
          catch (Exception x)
          {
              this.IsError = true;
              this.ErrorMessage = x.Message;
              return false;
          }
  

      }

    }


}
