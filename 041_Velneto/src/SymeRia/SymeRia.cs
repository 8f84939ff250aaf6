/*
 * Implements a COM upload service that turns a list of image files into a video photobook.
 * UploadRequestEx first checks the host's callback, generic-info object and file list. It then
 * signs in to a web service, uploads each image with retries, builds a personalization from the
 * uploaded image IDs, creates two renders and polls both until they are done. The resulting
 * desktop and mobile URLs are written back into the generic info, and the first file is handed to
 * a separate upload module whose result becomes the success flag. ReportError relies on the
 * callback and request cookie that UploadRequestEx stores in instance fields, so they must be set
 * before any report; the other interface methods only log or return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using Velneto.RetailPlatform.Logging;

namespace SymeRia
{
    /// <summary>
    /// Registered under this GUID. With ClassInterfaceType.None no class interface is generated, so
    /// COM clients reach the object only through the two upload interfaces it implements.
    /// </summary>
    [Guid("ABCC3681-2CA1-405B-A345-073C35438E2C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible( true )]
    public class SymeRia : EKCGENERICUPLOADSERVICELib.IEKCSyncUpload, EKCGENERICUPLOADSERVICELib.IEKCSyncUploadEx
    {
        /// <summary>
        /// Created in the constructor before anything else, since every other member logs through
        /// it.
        /// </summary>
        internal LoggingHelper m_EventLogger;
        /// <summary>
        /// Service base URL and sign-in credentials, filled by ReadConfigData. The URL is the
        /// prefix for the auth and images endpoints used by UploadRequestEx.
        /// </summary>
        private string _url = "";
        private string _email = "";
        private string _password = "";
        #region Public Properties
        /// <summary>
        /// Sent as the output type in every OutputServiceError event. It has no setter, so it keeps
        /// this value.
        /// </summary>
        private string _outputType = "VideoPhotobook";
        public string OutputType
        {
            get { return _outputType; }
        }
        #endregion
        public SymeRia()
        {
            // Get Event logger
            this.m_EventLogger = new LoggingHelper("SymeRia");

            m_EventLogger.LogInfo("SymeRia Object is contructed.");

            ReadConfigData();
        }
        /// <summary>
        /// Reads URL, Email and Password from the SymeRia section. It runs from the constructor and
        /// again for each request that passes the input checks, so that request uses the settings
        /// current at that moment.
        /// </summary>
        internal void ReadConfigData()
        {
            _url      = Velneto.RetailPlatform.Config.Cfg.GetString("SymeRia", "URL");
            _email    = Velneto.RetailPlatform.Config.Cfg.GetString("SymeRia", "Email");
            _password = Velneto.RetailPlatform.Config.Cfg.GetString("SymeRia", "Password");
        }

        /// <summary>
        /// Only logs; the log file name is not used.
        /// </summary>
        public void BeginLog(string bstrLogFilename)
        {
            this.m_EventLogger.LogInfo("Begin Log.");
        }

        /// <summary>
        /// Empty: the failure details passed in are neither logged nor stored.
        /// </summary>
        public void LogFailure(string bstrRequestCookie, object punkGenericInfo, object varFiles, string bstrFailureReason)
        {
        }

        /// <summary>
        /// Forwards to UploadRequestEx and discards its success out value, so callers of this
        /// method learn only the returned bad-request flag.
        /// </summary>
        public bool UploadRequest(string bstrRequestCookie, object punkGenericInfo, object varFiles, object punkCB, string bstrIidCB)
        {
            m_EventLogger.LogWarn("UploadRequest is called but UploadRequestEx should be called. RequestCookie:{0}.", bstrRequestCookie);

            bool bUploadSucceeded = false;
            return UploadRequestEx(bstrRequestCookie, punkGenericInfo, varFiles, punkCB, bstrIidCB, out bUploadSucceeded);
        }

        public void EndLog()
        {
            this.m_EventLogger.LogInfo("End Log.");
        }

        /// <summary>
        /// Returns no job information. Whatever is passed in, the three IDs come back null and the
        /// job ID comes back -1.
        /// </summary>
        public void GetJobDetails(object punkGenericInfo, object varFiles,
            out string pbstrUploadID, out string pbstrSystemID, out string pbstrOrderID, out int pnJobID)
        {
            pbstrUploadID = null;
            pbstrSystemID = null;
            pbstrOrderID = null;
            pnJobID = -1;
        }

        /// <summary>
        /// Only logs; nRetries is not used. Image retries are fixed inside UploadImageToPhotobook.
        /// </summary>
        public void BeginBatch(int nRetries)
        {
            m_EventLogger.LogInfo("BeginBatch called.");
        }
        public void EndBatch()
        {
            m_EventLogger.LogInfo("EndBatch called.");
        }
        /// <summary>
        /// Host callback for the current request, set by UploadRequestEx and read by ReportError.
        /// It is null before the first request, or when the host passes an object without this
        /// interface; in that case ReportError sends nothing.
        /// </summary>
        EKCGENERICUPLOADSERVICELib._IEKCOutputServiceEvents _cbOutputServiceEvent = null;

        /// <summary>
        /// _bUploadSucceeded holds the thumbnail upload result. _bBadRequest is what
        /// UploadRequestEx returns on its early exits, and the fatal branch of ReportError sets it
        /// to true.
        /// </summary>
        private bool _bUploadSucceeded = false;
        private bool _bBadRequest = false;
        private UInt32 _nErrorCode;
        /// <summary>
        /// Sends an error to the host through the stored callback. It builds a COM error-info
        /// object carrying the description, the code as help context and SymeRia as source. If that
        /// object cannot be created, the error is only logged and no event is sent.
        /// </summary>
        private void ReportError(UInt32 nErrorCode, string strDescription)
        {
            m_EventLogger.LogInfo(" ReportError : ErrorCode:{0}.", nErrorCode);
            _nErrorCode = nErrorCode;

            if (_cbOutputServiceEvent != null)
            {
                CreateErrorInfoWrapperLib.ICreateErrorInfoWrapper cErrorInfo = null;
                try
                {
                    cErrorInfo = new CreateErrorInfoWrapperLib.CreateErrorInfoWrapperClass();
                    if (cErrorInfo == null)
                    {
                        m_EventLogger.LogErr(" ReportError : failed to create error info wrapper object. ");
                        return;
                    }
                    cErrorInfo.CreateErrorInfoObject();
                }
                catch (Exception ex)
                {
                    m_EventLogger.LogErr(" ReportError : failed to create error info wrapper object. Exception:{0}.", ex.ToString());
                    return;
                }

                cErrorInfo.SetDescription(strDescription);
                cErrorInfo.SetHelpContext(nErrorCode);
                cErrorInfo.SetHelpFile("");
                cErrorInfo.SetSource("SymeRia");
                object rErrorInfo = cErrorInfo.GetErrorInfoObject();

                EKCGENERICUPLOADSERVICELib.EKCOutputServiceSeverity eSeverity = EKCGENERICUPLOADSERVICELib.EKCOutputServiceSeverity.EKC_OS_SEVERITY_ERROR;
                // The three listed codes are fatal. For these the host gets OutputServiceError
                // with fatal severity followed by OutputServiceDone, and the request is marked
                // bad. UploadRequestEx always passes the first of these codes, so every report it
                // makes takes this branch.
                if (nErrorCode == 99680256u ||
                    nErrorCode == 99680257u ||
                    nErrorCode == 99680258u)
                {
                    eSeverity = EKCGENERICUPLOADSERVICELib.EKCOutputServiceSeverity.EKC_OS_SEVERITY_FATAL_ERROR;
                    _cbOutputServiceEvent.OutputServiceError(_sRequestCookie, _outputType, "", "", "", 0, rErrorInfo, eSeverity);
                    _cbOutputServiceEvent.OutputServiceDone(_sRequestCookie);
                    _bBadRequest = true;;
                    m_EventLogger.LogInfo(" ReportError: Fatal error. Send OutputServiceError event. RequestCookie:{0}.", _sRequestCookie);
                }
                else
                {
                    // Any other code is sent with ordinary error severity and no
                    // OutputServiceDone, so the request stays open on the host side.
                    _cbOutputServiceEvent.OutputServiceError(_sRequestCookie, _outputType, "", "", "", 0, rErrorInfo, eSeverity);
                    m_EventLogger.LogInfo(" ReportError: Recoverable error. Send OutputServiceError event. RequestCookie:{0}.", _sRequestCookie);
                }
            }
        }
        /// <summary>
        /// Cookie of the current request. ReportError tags its events with it, which is why
        /// UploadRequestEx stores it before its first possible report.
        /// </summary>
        private string _sRequestCookie = "";
        /// <summary>
        /// Returns true only when the request is rejected before processing, because of a bad
        /// callback, generic info or file list. It returns false otherwise, including every failure
        /// after OutputServiceBegin. pbUploadSucceeded is true only when every step completes and
        /// the final thumbnail upload succeeds. varFiles must be a string of file paths separated
        /// by semicolons.
        /// </summary>
        public bool UploadRequestEx(string bstrRequestCookie, object punkGenericInfo, object varFiles, object punkCB, string bstrIidCB, out bool pbUploadSucceeded)
        {
            string authToken = "", personalizationID = "", deskID = "", mobID = "";
            string product = "", format = "", template = "", deskUrl = "", mobUrl = "";
            // Starts as a bad request so that each early return below reports true.
            _bBadRequest = true;
            pbUploadSucceeded = false;
            _bUploadSucceeded = false;

            m_EventLogger.LogInfo("UploadRequestEx called. RequestCookie:{0}.", bstrRequestCookie);

            // Every report from this method uses this code, which ReportError treats as fatal.
            UInt32 nErrorCode = 99680256u;
            _sRequestCookie = bstrRequestCookie;

            // Null CB
            _cbOutputServiceEvent = punkCB as EKCGENERICUPLOADSERVICELib._IEKCOutputServiceEvents;
            // With no callback, ReportError finds the field null and sends nothing, so this case
            // only reaches the log.
            if (_cbOutputServiceEvent == null)
            {
                m_EventLogger.LogErr("UploadRequestEx - null call back object.");
                ReportError(nErrorCode, "UploadRequestEx - null call back object.");
                return _bBadRequest;
            }

            // Null output tags
            EKCGENERICINFOLib.IEKCGenericInfo gi = punkGenericInfo as EKCGENERICINFOLib.IEKCGenericInfo;
            if (gi == null)
            {
                m_EventLogger.LogErr("UploadRequestEx - QI interface failed for GenericInfo object.");
                ReportError(nErrorCode, "UploadRequestEx - QI interface failed for GenericInfo object.");
                return _bBadRequest;
            }

            //Null files
            if ( (_bBadRequest = ( varFiles == null )) == true )
            {
                m_EventLogger.LogErr("Video Photobook - No files to upload (varFiles is null).");
                ReportError(nErrorCode, "Video Photobook - No files to upload (varFiles is null).");
                return _bBadRequest;
            }
            ReadConfigData();
            _bBadRequest = false;
            // From here on the host has been told the request began. Apart from the missing formats
            // and template and an exception, the failures below are only logged.
            _cbOutputServiceEvent.OutputServiceBegin(bstrRequestCookie);

                // Start of upload request
                try
                {
                    object VideoFormats = null;
                    // VideoPhotobookFormats holds "product,format". The first part is given to the
                    // desktop render and the second to the mobile render.
                    VideoFormats = gi.GetValue("VideoPhotobookFormats");
                    if (VideoFormats != null)
                    {
                        string productFormatsAsCSVs = VideoFormats.ToString();
                        // Expects at least "product,format". With a single value, reading index 1
                        // throws, and the catch below reports the error and returns false.
                        string[] productFormats = productFormatsAsCSVs.Split(',');
                        product = productFormats[0];
                        format = productFormats[1];                        
                    }
                    else
                    {
                        m_EventLogger.LogErr("Video Photobook - No formats, genericInfo has no Photobook format data.");
                        ReportError(nErrorCode, "Video Photobook - No formats, genericInfo has no Photobook format data.");
                        return false;
                    }

                    object VideoTemplates = null;
                    // The same template ID is passed to both renders.
                    VideoTemplates = gi.GetValue("VideoPhotobookTemplateID");
                    if (VideoTemplates != null)
                    {
                        template = VideoTemplates.ToString();                  
                    }
                    else
                    {
                        m_EventLogger.LogErr("Video Photobook - No formats, genericInfo has no Photobook template data.");
                        ReportError(nErrorCode, "Video Photobook - No formats, genericInfo has no Photobook template data.");
                        return false;
                    }

                    string[] fileNames = null;
                    // If varFiles is not a string, fileList is null, so Split throws and the catch
                    // reports the error.
                    string fileList = varFiles as string;
                    fileNames = fileList.Split(';');

                    if (fileNames.Length < 1)
                    {
                        m_EventLogger.LogErr("Video Photobook - 0 filenames passed into the SPUD");
                        return false;
                    }

                    // Authorize
                    Velneto.CALBELOR.UploadPhotobookEngine.UploadPhotobookEngine upe = new Velneto.CALBELOR.UploadPhotobookEngine.UploadPhotobookEngine(this._url, this._email, this._password);
                    authToken = "";
                    // The token returned here authorizes every later service call in this request.
                    if (upe.Authenticate(this._url + "/api/auth", this._email, this._password, out authToken) == false)
                    {
                        m_EventLogger.LogErr("Video Photobook - Authentication failure to Mediak Web Service");
                        return false;
                    }

                    // Call Dlls uploadimage, gather up all the imageID's
                    string url = _url + "/api/images";
                    // Each file is tried on its own. A file that still fails after its retries is
                    // skipped, so only files that uploaded end up in upe.Images and in the
                    // personalization.
                    int totalFiles = fileNames.Length;
                    int successfulCount = 0;
                    for(int i =0; i < totalFiles; i++)
                    {
                        string filename = fileNames[i];

                        if (UploadImageToPhotobook(upe, url, authToken, filename) == true)
                        {
                            ++successfulCount;
                        }
                        else
                        {
                            m_EventLogger.LogErr("Video Photobook - File upload failed (after 10 retries): {0}", filename);
                        }
                    }

                
                    // Create a personalization with all image id's
                    List<Velneto.CALBELOR.UploadPhotobookEngine.UploadedImage> list = upe.Images;
                    string errorJson = "";
                    // Built from upe.Images, which UploadImage filled in upload order. If no file
                    // uploaded, the list is empty and the request body is just "images=".
                    Velneto.CALBELOR.UploadPhotobookEngine.RenderPersonalization personalization = upe.CreatePersonalization(list, authToken, out errorJson);
                    if (personalization == null)
                    {
                        m_EventLogger.LogErr("Video Photobook - Error Creating Personalization: {0}", upe.ErrorMessage);
                        return false;
                    }
                    personalizationID = personalization.ID;

                    //Create a Render from the personalization
                    string renderJson = "";
                    // Both renders share the personalization and template. This one receives the
                    // first formats value and the mobile render below receives the second.
                    Velneto.CALBELOR.UploadPhotobookEngine.Render render = upe.CreateRender(personalizationID,template, product, authToken, out renderJson);
                    if (render == null)
                    {
                        m_EventLogger.LogErr("Video Photobook - Error Creating Photobook Render: {0}", upe.ErrorMessage);
                        return false;
                    }

                    deskID = render.ID;

                    //Create a mobile Render
                    Velneto.CALBELOR.UploadPhotobookEngine.Render mobRender = upe.CreateRender(personalizationID,template,format, authToken, out renderJson);
                    if (mobRender == null)
                    {
                        m_EventLogger.LogErr("Video Photobook - Error Creating Mobile Photobook Render: {0}", upe.ErrorMessage);
                        return false;
                    }

                    mobID = mobRender.ID;

                    bool deskLoop = false;
                    bool mobLoop = false;
                    
                    // poll the progress while either render is not done
                    DateTime start = DateTime.Now;
                    // Polls each render until its Status is exactly "Done" and skips one that has
                    // already finished; there is no wait between passes. If RetrieveRender fails
                    // it returns null, so reading Status throws and the catch reports the error.
                    while(!deskLoop || !mobLoop)
                    {
                        if(!deskLoop)
                        {
                            Velneto.CALBELOR.UploadPhotobookEngine.Render DeskRender = upe.RetrieveRender(deskID,authToken, out renderJson);
                            if(DeskRender.Status == "Done")
                            {
                                deskLoop = true;
                                deskUrl = DeskRender.Url;
                            }
                        }
                        if(!mobLoop)
                        {
                            Velneto.CALBELOR.UploadPhotobookEngine.Render MobRender = upe.RetrieveRender(mobID,authToken, out renderJson); 
                            if(MobRender.Status == "Done")
                            {
                                mobLoop = true;
                                mobUrl = MobRender.Url;
                            }
                        }
                        TimeSpan timeInterval = DateTime.Now.Subtract(start);
                        // Minutes is only the minutes part of the elapsed time. At 10 minutes 59
                        // seconds it is 10 and polling goes on; at 11 minutes it is 11 and the
                        // request ends.
                        if(timeInterval.Minutes > 10)
                        {
                            m_EventLogger.LogErr("Video Photobook - Render Time out ");
                            return false;
                        }
                    }

                    // add vars to the genericinfo to pass the callback data
                    gi.SetValue("DesktopUrl", deskUrl);
                    gi.SetValue("MobileUrl", mobUrl);

                    //upload the thumb images

                    PKUpload.UploadModule ul = new PKUpload.UploadModule();
                    // Only the first file name is passed to the upload module, together with gi;
                    // its result becomes the success flag.
                    _bUploadSucceeded = ul.UploadImage(gi, fileNames[0]);
                }
                catch (Exception ex)
                {
                    m_EventLogger.LogErr("Video Photobook - UploadRequestEx(): {0}", ex.Message);
                    ReportError(nErrorCode, "Video Photobook - UploadRequestEx(): " + ex.Message);
                    return false;
                }

                // Reports the shared success field: whether the thumbnail upload succeeded.
                pbUploadSucceeded = _bUploadSucceeded;
                m_EventLogger.LogInfo("UploadRequestEx returned. RequestCookie:{0}. Succeeded:{1}.", bstrRequestCookie, pbUploadSucceeded);

                // On this path _bBadRequest is still false, as set before OutputServiceBegin.
                return _bBadRequest;
        }
        /// <summary>
        /// Tries one file up to ten times. After one call, count starts at 1 and each failure adds
        /// a retry while count &lt; 10, so at most 1 + 9 = 10 calls are made. A success sets count
        /// to 10 to leave the loop, and an exception gives false at once.
        /// </summary>
        private bool UploadImageToPhotobook(Velneto.CALBELOR.UploadPhotobookEngine.UploadPhotobookEngine upe, string url, string token, string file)
        {
            bool Result = false;
            try
            {
                bool success = upe.UploadImage(url, token, file);
                if (success == true)
                {
                    Result = true;
                }
                else
                {
                    //try it again, about max of 10 times if there are issues
                    int count = 1;
                    while (count < 10)
                    {
                        success = upe.UploadImage(url, token, file);
                        if (success == false)
                            count++;
                        else
                        {
                            Result = true;
                            count = 10;
                        }
                    }
                }
                return Result;
            }
            catch
            {
                return false;
            }
        }
    }
}
