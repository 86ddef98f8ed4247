using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Business;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Tests
{
    // ConfigurationMan as App starts it, with the stand-in servers behind it. Its OnResponse/OnEvent hop onto the
    // WPF dispatcher through Dispatcher.BeginInvoke(Delegate, object[]), which Mono doesn't implement: here the
    // answers are queued instead and WaitFor() runs the next step (ConfigurationMan's own Response/Event) on the test thread.
    public class TestConfigurationMan : ConfigurationMan, IDisposable
    {
        private static readonly MethodInfo ResponseMethod = typeof(ConfigurationMan).GetMethod("Response", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly MethodInfo EventMethod = typeof(ConfigurationMan).GetMethod("Event", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly BlockingCollection<Action> pending = new BlockingCollection<Action>();

        public TestConfigurationMan() : base(new MessengerService())
        {
        }

        public void Dispose()
        {
            Exit(true);
        }

        public override int OnResponse(RequestObj ResObj)
        {
            pending.Add(() => ResponseMethod.Invoke(this, new object[] { ResObj }));
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            pending.Add(() => EventMethod.Invoke(this, new object[] { EvtObj }));
            return 0;
        }

        // Runs the queued answers until the messenger has published `name`, then returns its payload.
        public object WaitFor(string name, Action send)
        {
            object payload = null;
            bool received = false;
            Action<Message> handler = m => { payload = m.Payload; received = true; };
            m_Messenger.Messenger.Register<Message>(name, handler);
            try
            {
                send();
                DateTime until = DateTime.Now.AddSeconds(10);
                while (!received && DateTime.Now < until)
                {
                    Action next;
                    if (pending.TryTake(out next, 100))
                        next();
                }
            }
            finally
            {
                m_Messenger.Messenger.DeRegister(name, handler);
            }
            if (!received)
                throw new TimeoutException("No " + name);
            return payload;
        }

        // Sends the log-in as LogInViewModel does and returns LogInResponse's payload: code, lock time, fail count.
        public object[] LogIn(string id, string password)
        {
            var info = new LogInInfo { m_strID = id, m_strPassword = password, m_strAddress = "127.0.0.1" };
            m_Messenger.SetLoginInfo(info);
            return (object[])WaitFor("LogInResponse", () => RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_IN, new List<BaseObj> { info }));
        }

        // Runs the queued answers until none comes for half a second (answers to requests ConfigurationMan sends itself).
        public void Settle()
        {
            Action next;
            while (pending.TryTake(out next, 500))
                next();
        }

        // Runs the answers to `send` until they stop coming and returns every payload published as `name` (a scan's devices).
        public List<object> Collect(string name, Action send)
        {
            var payloads = new List<object>();
            Action<Message> handler = m => payloads.Add(m.Payload);
            m_Messenger.Messenger.Register<Message>(name, handler);
            send();
            Settle();
            m_Messenger.Messenger.DeRegister(name, handler);
            return payloads;
        }

        // The channels a newly connected recorder reports after the reply to its registration.
        public List<BaseObj> ReportedChannels()
        {
            return ((IEnumerable<BaseObj>)WaitFor("AddUnitList", () => { })).ToList();
        }

        public static TestConfigurationMan LoggedIn()
        {
            var cm = new TestConfigurationMan();
            var res = cm.LogIn("admin", "Config#2468");
            // a log-in to a fresh system is answered UNITHELPER_ERR_NOT_FOUND (LogInViewModel shows the start page)
            if ((int)res[0] != 0 && (int)res[0] != (int)RES_CODE.UNITHELPER_ERR_NOT_FOUND)
                throw new InvalidOperationException("login refused: " + res[0]);
            return cm;
        }
    }
}
