using System;
using System.Collections;
using System.Collections.Generic;

namespace Velneto.PM.Common.Session
{
    /// <summary>The objects that the screens of one navigation task share, by name.</summary>
    public interface ISession
    {
        Guid TaskId { get; }
        object GetBusinessObject(string name);
        void SetBusinessObject(string name, object value);
    }

    internal class TaskSession : ISession
    {
        private readonly Hashtable m_objects = Hashtable.Synchronized(new Hashtable());

        public TaskSession(Guid taskId)
        {
            TaskId = taskId;
        }

        public Guid TaskId { get; private set; }

        /// <summary>The object stored under the name, or null.</summary>
        public object GetBusinessObject(string name)
        {
            return m_objects[name];
        }

        public void SetBusinessObject(string name, object value)
        {
            m_objects[name] = value;
        }
    }

    /// <summary>The sessions of the running navigation tasks, by task id.</summary>
    public class SessionManager
    {
        private static readonly SessionManager s_instance = new SessionManager();
        private readonly Dictionary<Guid, ISession> m_sessions = new Dictionary<Guid, ISession>();

        public static SessionManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>The task's session, or null when it has none.</summary>
        public ISession GetTaskSession(Guid taskId)
        {
            lock (m_sessions)
            {
                ISession session;
                return m_sessions.TryGetValue(taskId, out session) ? session : null;
            }
        }

        internal void Add(ISession session)
        {
            lock (m_sessions)
                m_sessions[session.TaskId] = session;
        }
    }

    /// <summary>Creates task sessions.</summary>
    public static class SessionDAL
    {
        /// <summary>
        /// A new session for the task, registered with the SessionManager, holding an empty
        /// "session-state" Hashtable.
        /// </summary>
        public static ISession CreateSession(Guid taskId)
        {
            TaskSession session = new TaskSession(taskId);
            session.SetBusinessObject("session-state", new Hashtable());
            SessionManager.Instance.Add(session);
            return session;
        }
    }
}
