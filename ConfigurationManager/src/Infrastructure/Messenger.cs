using System;
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// A named message and what it carries.
    /// </summary>
    public class Message
    {
        public Message(string strName)
        {
            Name = strName;
        }

        public string Name { get; private set; }
        public object Payload { get; set; }
    }

    /// <summary>
    /// Hands each sent message to the handlers registered under its name, in the order they were
    /// registered, on the sending thread.
    /// </summary>
    public class Messenger
    {
        private readonly Dictionary<string, List<Delegate>> m_dicHandlers = new Dictionary<string, List<Delegate>>();

        public void Register<T>(string strName, Action<T> handler)
        {
            lock (m_dicHandlers)
            {
                List<Delegate> lstHandler;
                if (!m_dicHandlers.TryGetValue(strName, out lstHandler))
                    m_dicHandlers[strName] = lstHandler = new List<Delegate>();
                lstHandler.Add(handler);
            }
        }

        /// <summary>
        /// Drops every handler whose target is the given object.
        /// </summary>
        public void DeRegister(object target)
        {
            lock (m_dicHandlers)
            {
                foreach (List<Delegate> lstHandler in m_dicHandlers.Values)
                    lstHandler.RemoveAll(h => h.Target == target);
            }
        }

        public void DeRegister(string strName, Action<Message> handler)
        {
            lock (m_dicHandlers)
            {
                List<Delegate> lstHandler;
                if (m_dicHandlers.TryGetValue(strName, out lstHandler))
                    lstHandler.Remove(handler);
            }
        }

        public void Send(string strName, object payload)
        {
            List<Delegate> lstHandler;
            lock (m_dicHandlers)
            {
                if (!m_dicHandlers.TryGetValue(strName, out lstHandler))
                    return;
                lstHandler = lstHandler.ToList();
            }

            Message message = new Message(strName) { Payload = payload };
            foreach (Action<Message> handler in lstHandler.OfType<Action<Message>>())
                handler(message);
        }
    }
}
