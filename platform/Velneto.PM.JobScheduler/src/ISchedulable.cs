namespace Velneto.PM.JobScheduler
{
    /// <summary>A job class that the scheduler creates by name and starts at each run.</summary>
    public interface ISchedulable
    {
        string[] Arguments { get; set; }
        void Start();
        void Stop();
    }
}
