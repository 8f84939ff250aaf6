using System;
using System.Collections.Concurrent;
using System.Threading;

namespace NorveRexImaging
{
    /// <summary>
    /// A thread that runs render jobs from a queue. Once any render thread is started, renders
    /// are queued for the threads; before that they run on the caller's thread.
    /// </summary>
    public class RenderThread
    {
        private static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
        private static readonly object s_lock = new object();
        private static RenderThread s_instance;
        private static int s_started;

        public static BlockingCollection<Action> Queue
        {
            get { return s_queue; }
        }

        /// <summary>The first render thread, on the shared queue.</summary>
        public static RenderThread Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                        s_instance = new RenderThread(s_queue);
                    return s_instance;
                }
            }
        }

        public RenderThread(BlockingCollection<Action> queue)
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action job in queue.GetConsumingEnumerable())
                    job();
            });
            thread.IsBackground = true;
            thread.Name = "RenderThread";
            thread.Start();
            if (queue == s_queue)
                Interlocked.Increment(ref s_started);
        }

        /// <summary>Runs the job on a render thread (or here, when none is started) and waits for its result.</summary>
        internal static T Run<T>(Func<T> job)
        {
            if (s_started == 0)
                return job();
            T result = default(T);
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                s_queue.Add(() =>
                {
                    try { result = job(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.WaitOne();
            }
            if (error != null)
                throw new InvalidOperationException("render failed: " + error.Message, error);
            return result;
        }
    }
}
