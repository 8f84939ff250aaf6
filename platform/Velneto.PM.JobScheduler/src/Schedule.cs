using System;

namespace Velneto.PM.JobScheduler
{
    public enum ScheduleUnit
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }

    /// <summary>When a job runs: from Start, every Interval Units, until End.</summary>
    public class Schedule
    {
        /// <summary>
        /// DayTime is stored and saved but does not enter Period.
        /// </summary>
        public Schedule(DateTime start, DateTime end, DateTime dayTime, ScheduleUnit unit, int interval)
        {
            Start = start;
            End = end;
            DayTime = dayTime;
            Unit = unit;
            Interval = interval;
        }

        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public DateTime DayTime { get; private set; }
        public ScheduleUnit Unit { get; private set; }
        public int Interval { get; private set; }

        /// <summary>The length of one interval.</summary>
        public TimeSpan Period
        {
            get
            {
                // Any Unit outside the named values counts as Days.
                switch (Unit)
                {
                    // For example, Interval 15 with Minutes gives 00:15:00. An Interval of zero or
                    // less gives a period that JobScheduler never advances by.
                    case ScheduleUnit.Seconds: return TimeSpan.FromSeconds(Interval);
                    case ScheduleUnit.Minutes: return TimeSpan.FromMinutes(Interval);
                    case ScheduleUnit.Hours: return TimeSpan.FromHours(Interval);
                    default: return TimeSpan.FromDays(Interval);
                }
            }
        }
    }
}
