using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.JobScheduler
{
    /// <summary>
    /// The kiosk's job scheduler: keeps ISchedulable jobs (assembly file and class name) with their
    /// schedules in {system-base}\JobScheduler\Jobs.xml, so they outlive a restart, and starts each
    /// job that is not frozen whenever its next run time has come.
    /// </summary>
    public class JobScheduler
    {
        /// <summary>
        /// Running and Instance live only in memory; everything else, NextRun included, is saved.
        /// </summary>
        private class Job
        {
            public Guid Id;
            public string Dll;
            public string ClassName;
            public string[] Args;
            public string RunAs;
            public Schedule Schedule;
            public bool Frozen;
            public DateTime NextRun;
            public bool Running;
            public ISchedulable Instance;
        }

        /// <summary>
        /// Guards both the singleton and the job table of every scheduler.
        /// </summary>
        private static readonly object s_lock = new object();
        private static JobScheduler s_instance;

        private readonly LoggingHelper m_log = new LoggingHelper("JobScheduler");
        private readonly Dictionary<Guid, Job> m_jobs = new Dictionary<Guid, Job>();
        private readonly string m_file = PathAccessor.Qualify(@"{system-base}\JobScheduler\Jobs.xml");
        private Timer m_timer;

        /// <summary>The scheduler of this process; created with the jobs saved by the last one.</summary>
        public static JobScheduler Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                        s_instance = new JobScheduler();
                    return s_instance;
                }
            }
        }

        private JobScheduler()
        {
            Load();
            // Jobs are loaded before the timer starts, so the first tick, due at once, sees them.
            // After that the timer ticks every second. If loading throws, no instance is kept and
            // the next Instance call tries again.
            m_timer = new Timer(delegate { RunDueJobs(); }, null, 0, 1000);
        }

        public bool JobScheduled(Guid id)
        {
            lock (s_lock)
                return m_jobs.ContainsKey(id);
        }

        public Guid ScheduleClassJob(string dllName, string className, string[] args, string runAs, Schedule schedule, bool frozen)
        {
            // NextRun starts at schedule.Start, so a Start already past runs on the next tick.
            // Null args are stored as an empty array.
            Job job = new Job { Id = Guid.NewGuid(), Dll = dllName, ClassName = className, Args = args ?? new string[0], RunAs = runAs, Schedule = schedule, Frozen = frozen, NextRun = schedule.Start };
            lock (s_lock)
            {
                m_jobs[job.Id] = job;
                Save();
            }
            m_log.LogInfo("Scheduled {0} ({1}, {2}) every {3} {4}", job.Id, className, dllName, schedule.Interval, schedule.Unit);
            return job.Id;
        }

        public void ModifyScheduledJob(Guid id, Schedule schedule, bool frozen)
        {
            // The new schedule restarts from its Start. Thaw and Freeze keep NextRun, so a job
            // thawed after its time runs on the next tick.
            Change(id, job => { job.Schedule = schedule; job.Frozen = frozen; job.NextRun = schedule.Start; });
        }

        public void ThawJob(Guid id)
        {
            Change(id, job => job.Frozen = false);
        }

        public void FreezeJob(Guid id)
        {
            Change(id, job => job.Frozen = true);
        }

        /// <summary>
        /// Removed and saved under the lock, then stopped outside it. An unknown id is ignored
        /// here, while Change throws.
        /// </summary>
        public void CancelJob(Guid id)
        {
            Job job;
            lock (s_lock)
            {
                if (!m_jobs.TryGetValue(id, out job))
                    return;
                m_jobs.Remove(id);
                Save();
            }
            // A run still in progress finishes, but is not saved back, because Run checks that the
            // job still exists.
            if (job.Instance != null)
                job.Instance.Stop();
            m_log.LogInfo("Cancelled {0}", id);
        }

        /// <summary>Stops the timer and every job started; the next Instance reads the saved jobs again.</summary>
        public void Stop()
        {
            lock (s_lock)
            {
                m_timer.Dispose();
                if (s_instance == this)
                    s_instance = null;
            }
            foreach (Job job in m_jobs.Values)
                if (job.Instance != null)
                    job.Instance.Stop();
        }

        private void Change(Guid id, Action<Job> change)
        {
            lock (s_lock)
            {
                Job job;
                if (!m_jobs.TryGetValue(id, out job))
                    throw new ArgumentException("No scheduled job " + id);
                change(job);
                Save();
            }
        }

        private void RunDueJobs()
        {
            // A job is due from NextRun up to and including Schedule.End. Running is set under the
            // lock, so a run longer than a tick is never queued twice.
            DateTime now = DateTime.Now;
            List<Job> due = new List<Job>();
            lock (s_lock)
            {
                foreach (Job job in m_jobs.Values)
                {
                    if (!job.Frozen && !job.Running && job.NextRun <= now && now <= job.Schedule.End)
                    {
                        job.Running = true;
                        due.Add(job);
                    }
                }
            }
            foreach (Job job in due)
                ThreadPool.QueueUserWorkItem(delegate { Run(job); });
        }

        private void Run(Job job)
        {
            try
            {
                // The job object is created on the first run and reused; Arguments are set again
                // before every run.
                if (job.Instance == null)
                {
                    string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, job.Dll);
                    // A file in the application directory is loaded by path, otherwise by assembly
                    // name without extension.
                    Assembly assembly = File.Exists(file) ? Assembly.LoadFrom(file) : Assembly.Load(Path.GetFileNameWithoutExtension(job.Dll));
                    // A missing class or one that is not ISchedulable throws; the error is logged,
                    // and the load is tried again on the next run.
                    job.Instance = (ISchedulable)Activator.CreateInstance(assembly.GetType(job.ClassName, true));
                }
                job.Instance.Arguments = job.Args;
                m_log.LogInfo("Running {0} ({1})", job.Id, job.ClassName);
                job.Instance.Start();
            }
            catch (Exception e)
            {
                // NextRun still advances below, so a failing job retries at its next period, not
                // every second.
                m_log.LogErr("Job {0} ({1}) failed: {2}", job.Id, job.ClassName, e.Message);
            }
            lock (s_lock)
            {
                TimeSpan period = job.Schedule.Period;
                DateTime now = DateTime.Now;
                // Missed runs are skipped, not caught up. With NextRun 10:00, a 15-minute period
                // and now 10:40, NextRun becomes 10:45. A zero or negative period leaves NextRun
                // due, so the job runs again on the next tick.
                while (job.NextRun <= now && period > TimeSpan.Zero)
                    job.NextRun += period;
                job.Running = false;
                if (m_jobs.ContainsKey(job.Id))
                    Save();
            }
        }

        private void Load()
        {
            // With no file, the scheduler starts empty.
            if (!File.Exists(m_file))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(m_file);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Job"))
            {
                // A missing or malformed attribute throws and aborts the whole load.
                Schedule schedule = new Schedule(Date(e, "Start"), Date(e, "End"), Date(e, "DayTime"),
                    (ScheduleUnit)Enum.Parse(typeof(ScheduleUnit), e.GetAttribute("Unit")), int.Parse(e.GetAttribute("Interval"), CultureInfo.InvariantCulture));
                List<string> args = new List<string>();
                foreach (XmlElement arg in e.SelectNodes("Argument"))
                    args.Add(arg.InnerText);
                Job job = new Job { Id = new Guid(e.GetAttribute("Id")), Dll = e.GetAttribute("Dll"), ClassName = e.GetAttribute("Class"), Args = args.ToArray(),
                    RunAs = e.GetAttribute("RunAs"), Schedule = schedule, Frozen = e.GetAttribute("Frozen") == "true", NextRun = Date(e, "NextRun") };
                m_jobs[job.Id] = job;
            }
        }

        private void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Jobs");
            doc.AppendChild(root);
            foreach (Job job in m_jobs.Values)
            {
                XmlElement e = doc.CreateElement("Job");
                e.SetAttribute("Id", job.Id.ToString());
                e.SetAttribute("Dll", job.Dll);
                e.SetAttribute("Class", job.ClassName);
                e.SetAttribute("RunAs", job.RunAs);
                // The "o" format together with RoundtripKind in Date keeps each time's Kind across
                // save and load.
                e.SetAttribute("Start", job.Schedule.Start.ToString("o"));
                e.SetAttribute("End", job.Schedule.End.ToString("o"));
                e.SetAttribute("DayTime", job.Schedule.DayTime.ToString("o"));
                e.SetAttribute("Unit", job.Schedule.Unit.ToString());
                e.SetAttribute("Interval", job.Schedule.Interval.ToString(CultureInfo.InvariantCulture));
                e.SetAttribute("Frozen", job.Frozen ? "true" : "false");
                e.SetAttribute("NextRun", job.NextRun.ToString("o"));
                foreach (string arg in job.Args)
                    e.AppendChild(doc.CreateElement("Argument")).InnerText = arg;
                root.AppendChild(e);
            }
            // The whole file is rewritten on every change; the directory is created on the first
            // save.
            Directory.CreateDirectory(Path.GetDirectoryName(m_file));
            doc.Save(m_file);
        }

        private static DateTime Date(XmlElement e, string name)
        {
            return DateTime.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
