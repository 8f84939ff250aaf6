// Stand-in for the CreateErrorInfoWrapperLib COM library: builds an error-info object from the
// values set on it.
namespace CreateErrorInfoWrapperLib
{
    /// <summary>
    /// Setters fill the ErrorInfo that CreateErrorInfoObject makes, so it must run first;
    /// GetErrorInfoObject hands back that same object, null before creation.
    /// </summary>
    public interface ICreateErrorInfoWrapper
    {
        void CreateErrorInfoObject();
        void SetDescription(string description);
        void SetHelpContext(uint helpContext);
        void SetHelpFile(string helpFile);
        void SetSource(string source);
        object GetErrorInfoObject();
    }

    /// <summary>The error info handed to the host.</summary>
    public class ErrorInfo
    {
        public string Description;
        public uint HelpContext;
        public string HelpFile;
        public string Source;
    }

    public class CreateErrorInfoWrapperClass : ICreateErrorInfoWrapper
    {
        private ErrorInfo m_info;

        public void CreateErrorInfoObject() { m_info = new ErrorInfo(); }
        public void SetDescription(string description) { m_info.Description = description; }
        public void SetHelpContext(uint helpContext) { m_info.HelpContext = helpContext; }
        public void SetHelpFile(string helpFile) { m_info.HelpFile = helpFile; }
        public void SetSource(string source) { m_info.Source = source; }
        public object GetErrorInfoObject() { return m_info; }
    }
}
