// Stand-in for the vendor's CommonLib.IManager (BaseMan, IManInput, IConfigInput): managers that own inputs,
// accept other managers' inputs and pass requests, responses and events through a queue drained by a message thread
// (a file transfer is done in the call).
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;

namespace CommonLib.IManager
{
    public interface IManInput
    {
        MAN_TYPE ManType { get; }
        BaseMan Owner { get; }
        BaseMan Peer { get; set; }
    }

    public class IConfigInput : IManInput
    {
        public IConfigInput(BaseMan owner, MAN_TYPE manType)
        {
            Owner = owner;
            ManType = manType;
        }

        public MAN_TYPE ManType { get; private set; }
        public BaseMan Owner { get; private set; }
        public BaseMan Peer { get; set; }
    }

    public class BaseMan
    {
        private enum MSG_KIND { REQUEST, RESPONSE, EVENT }

        #region -- Field --
        protected MAN_TYPE m_nManType;
        protected SERVICE_STATUS m_nStatus;
        private readonly List<IManInput> m_lstInput = new List<IManInput>();
        private readonly List<IManInput> m_lstAccepted = new List<IManInput>();
        private readonly Queue<KeyValuePair<MSG_KIND, object>> m_queMsg = new Queue<KeyValuePair<MSG_KIND, object>>();
        private Thread m_MsgThread;
        #endregion

        public virtual int StartService()
        {
            StartMsgThread();
            m_nStatus = SERVICE_STATUS.RUN;
            return 0;
        }

        public virtual int StopService()
        {
            m_nStatus = SERVICE_STATUS.STOP;
            StopMsgThread();
            return 0;
        }

        public virtual int AcceptInput(IManInput input)
        {
            if (input == null || input.Peer != null)
                return -1;

            input.Peer = this;
            lock (m_lstAccepted)
            {
                m_lstAccepted.Add(input);
            }
            return 0;
        }

        public virtual int Request(ref RequestObj reqObj)
        {
            return -1;
        }

        public virtual int OnResponse(RequestObj resObj)
        {
            return 0;
        }

        public virtual int OnEvent(EventObj evtObj)
        {
            return 0;
        }

        public IManInput GetInput(MAN_TYPE type)
        {
            lock (m_lstInput)
            {
                return m_lstInput.Find(x => x.ManType == type);
            }
        }

        public void Release()
        {
            StopMsgThread();
            lock (m_lstAccepted)
            {
                m_lstAccepted.ForEach(x => x.Peer = null);
                m_lstAccepted.Clear();
            }
            lock (m_lstInput)
            {
                m_lstInput.Clear();
            }
            lock (m_queMsg)
            {
                m_queMsg.Clear();
            }
        }

        protected void AddInput(IManInput input)
        {
            lock (m_lstInput)
            {
                m_lstInput.RemoveAll(x => x.ManType == input.ManType);
                m_lstInput.Add(input);
            }
        }

        // Hands the request to the manager that accepted this manager's input of the given type.
        protected int RequestEx(ref RequestObj reqObj, MAN_TYPE target)
        {
            IManInput input = GetInput(target);
            BaseMan peer = input == null ? null : input.Peer;
            if (peer == null)
                return -1;

            // A file transfer is done by the time the call returns, on the caller's own request (the map screen reads the answer there).
            if (reqObj.m_nCommand == REQ_TYPE.FILE_MANAGE)
                return peer.Request(ref reqObj);
            // Sent as the real managers send it: serialised, so later changes by the caller don't reach the peer.
            peer.PostMsg(MSG_KIND.REQUEST, DllSystemMan.ServerStore.Copy(reqObj));
            return 0;
        }

        // Sends a response back to the owner of the accepted input of the given type.
        protected int ResponseEx(RequestObj resObj, MAN_TYPE source)
        {
            return PostToOwner(MSG_KIND.RESPONSE, resObj, source);
        }

        protected int EventEx(EventObj evtObj, MAN_TYPE source)
        {
            return PostToOwner(MSG_KIND.EVENT, evtObj, source);
        }

        protected void StartMsgThread()
        {
            lock (m_queMsg)
            {
                if (m_MsgThread != null)
                    return;

                m_MsgThread = new Thread(MsgThreadProc) { IsBackground = true, Name = GetType().Name };
                m_MsgThread.Start();
            }
        }

        protected void StopMsgThread()
        {
            Thread thread;
            lock (m_queMsg)
            {
                thread = m_MsgThread;
                m_MsgThread = null;
                Monitor.PulseAll(m_queMsg);
            }

            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        private int PostToOwner(MSG_KIND kind, object obj, MAN_TYPE source)
        {
            IManInput input;
            lock (m_lstAccepted)
            {
                input = m_lstAccepted.Find(x => x.ManType == source);
            }
            if (input == null)
                return -1;

            input.Owner.PostMsg(kind, obj);
            return 0;
        }

        private void PostMsg(MSG_KIND kind, object obj)
        {
            lock (m_queMsg)
            {
                m_queMsg.Enqueue(new KeyValuePair<MSG_KIND, object>(kind, obj));
                Monitor.PulseAll(m_queMsg);
            }
        }

        private void MsgThreadProc()
        {
            while (true)
            {
                KeyValuePair<MSG_KIND, object> msg;
                lock (m_queMsg)
                {
                    while (m_MsgThread == Thread.CurrentThread && m_queMsg.Count == 0)
                        Monitor.Wait(m_queMsg);
                    if (m_MsgThread != Thread.CurrentThread)
                        return;
                    msg = m_queMsg.Dequeue();
                }

                try
                {
                    if (msg.Key == MSG_KIND.REQUEST)
                    {
                        RequestObj reqObj = (RequestObj)msg.Value;
                        Request(ref reqObj);
                    }
                    else if (msg.Key == MSG_KIND.RESPONSE)
                        OnResponse((RequestObj)msg.Value);
                    else
                        OnEvent((EventObj)msg.Value);
                }
                catch (Exception ex)
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.ERROR, this, ex.ToString());
                }
            }
        }
    }
}
