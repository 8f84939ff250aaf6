// Stand-in for the EKCGENERICUPLOADSERVICELib COM library: the interfaces between the output
// host and an upload service.
namespace EKCGENERICUPLOADSERVICELib
{
    public enum EKCOutputServiceSeverity
    {
        EKC_OS_SEVERITY_ERROR,
        EKC_OS_SEVERITY_FATAL_ERROR
    }

    public interface IEKCSyncUpload
    {
        void BeginLog(string bstrLogFilename);
        void EndLog();
        void LogFailure(string bstrRequestCookie, object punkGenericInfo, object varFiles, string bstrFailureReason);
        bool UploadRequest(string bstrRequestCookie, object punkGenericInfo, object varFiles, object punkCB, string bstrIidCB);
        void GetJobDetails(object punkGenericInfo, object varFiles, out string pbstrUploadID, out string pbstrSystemID, out string pbstrOrderID, out int pnJobID);
        void BeginBatch(int nRetries);
        void EndBatch();
    }

    public interface IEKCSyncUploadEx
    {
        bool UploadRequestEx(string bstrRequestCookie, object punkGenericInfo, object varFiles, object punkCB, string bstrIidCB, out bool pbUploadSucceeded);
    }

    /// <summary>The host's callback for one request.</summary>
    public interface _IEKCOutputServiceEvents
    {
        void OutputServiceBegin(string bstrRequestCookie);
        void OutputServiceError(string bstrRequestCookie, string bstrOutputType, string bstrUploadID, string bstrSystemID, string bstrOrderID, int nJobID, object punkErrorInfo, EKCOutputServiceSeverity eSeverity);
        void OutputServiceDone(string bstrRequestCookie);
    }
}
