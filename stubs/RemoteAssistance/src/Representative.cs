// Stand-in for the Citrix remote-assistance service: the representatives it offers, read from
// the Representatives settings by AssistSession.
using System.Collections;

namespace Velneto.RetailPlatform.RemoteAssistance
{
    /// <summary>A service representative: the number the service knows them by and the name shown.</summary>
    public class Representative
    {
        public Representative(string expertNumber, string name)
        {
            ExpertNumber = expertNumber;
            Name = name;
        }

        public string ExpertNumber { get; private set; }

        public string Name { get; private set; }
    }

    /// <summary>The representatives the service offers.</summary>
    public class ServiceRepresentatives
    {
        private readonly ArrayList _reps = new ArrayList();

        public int Count
        {
            get { return _reps.Count; }
        }

        public Representative this[int index]
        {
            get { return (Representative)_reps[index]; }
        }

        internal void Add(Representative rep)
        {
            _reps.Add(rep);
        }
    }

    public delegate void ServiceRepresentativesHandler(bool success, ServiceRepresentatives reps);

    public delegate void ParameterLessHandler();

    public delegate void StatusUpdateHandler(bool success);
}
