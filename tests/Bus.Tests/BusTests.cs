/*
 * Exercises the manager bus with small in-process managers. Join links TestMan instances through
 * TestInput ports. A request travels hop by hop, and each sender's type is recorded on the
 * RequestObj, so the answer unwinds along that route until it rests where it started. Events go to
 * every linked peer or only to listed types. PushMessage queues work onto a manager's own message
 * thread. TestFormMan checks that an answer arriving off its UI thread still runs on that thread.
 * The last two tests read the log files to check the refused-request line and the line format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using CommonLib.IManager;
using LogLib;
using Xunit;

namespace Bus.Tests
{
    /// <summary>
    /// An output port, written as the parts write theirs (ISystemInput).
    /// </summary>
    class TestInput : IManInput
    {
        /// <summary>
        /// The port belongs to baseMan and is filed under nDestManType, the type it reaches; Join
        /// and the form test both look ports up by that destination with GetInput.
        /// </summary>
        public TestInput(IBaseMan baseMan, MAN_TYPE nManType, MAN_TYPE nDestManType)
        {
            m_nManType = nManType;
            m_nDestManType = nDestManType;
            m_BaseMan = baseMan;
        }
    }

    /// <summary>
    /// A manager that answers a request itself, or passes it on to m_nForward and passes the
    /// answer back; it records what reaches it.
    /// </summary>
    class TestMan : BaseMan
    {
        /// <summary>
        /// NONE makes this manager answer requests itself; any other type makes it forward the
        /// request to that type instead.
        /// </summary>
        public MAN_TYPE m_nForward = MAN_TYPE.NONE;
        /// <summary>
        /// The sender type seen on each incoming request, taken from the end of the request's
        /// route.
        /// </summary>
        public List<MAN_TYPE> m_lstRequestor = new List<MAN_TYPE>();
        /// <summary>
        /// Answers that came to rest here, meaning their route was empty on arrival.
        /// </summary>
        public List<RequestObj> m_lstRes = new List<RequestObj>();
        /// <summary>
        /// Thread ID for each entry in m_lstRes, used to check which thread ran the handler.
        /// </summary>
        public List<int> m_lstResThread = new List<int>();
        public List<EventObj> m_lstEvt = new List<EventObj>();

        public TestMan(MAN_TYPE nManType)
        {
            m_nManType = nManType;
        }

        /// <summary>
        /// Gives this manager a port to Peer and joins it there.
        /// </summary>
        public void Join(BaseMan Peer, MAN_TYPE nPeerType)
        {
            // The port goes from this manager to Peer, and Peer accepts it. The tests rely on this
            // both ways: Conf.Join(Sys) lets Conf request Sys and lets Sys send events to Conf.
            AddInput(new TestInput(this, m_nManType, nPeerType));
            Peer.AcceptInput(GetInput(nPeerType));
        }

        public override int Request(ref RequestObj ReqObj)
        {
            // Read before forwarding, because RequestEx adds this manager to the route.
            m_lstRequestor.Add(ReqObj.PeekLastManType());
            if (m_nForward != MAN_TYPE.NONE)
                return RequestEx(ref ReqObj, m_nForward);
            // 42 is only a marker that the test checks once the answer is back at the requester.
            ReqObj.m_nParam = 42;
            return OnResponseEx(ReqObj);
        }

        public override int OnResponse(RequestObj ResObj)
        {
            // A type still on the route means the answer belongs further back. For example, on
            // Conf to Sys to Db, Db's answer reaches Sys with CON still on the route, so Sys
            // passes it on, and Conf then sees NONE and records it.
            if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                return OnResponseEx(ResObj);
            m_lstRes.Add(ResObj);
            m_lstResThread.Add(Thread.CurrentThread.ManagedThreadId);
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            m_lstEvt.Add(EvtObj);
            return 0;
        }
    }

    /// <summary>
    /// A form manager whose port hands answers arriving off the UI thread to PushMessage, as 006's
    /// ISystemInput does.
    /// </summary>
    class TestFormMan : BaseFormMan
    {
        /// <summary>
        /// Written by OnResponse before m_evtRes is set, so a waiter may read it once the event
        /// fires.
        /// </summary>
        public int m_nResThread;
        public readonly ManualResetEvent m_evtRes = new ManualResetEvent(false);

        class FormInput : TestInput
        {
            /// <summary>
            /// Filed under DATABASE, which is why the test's GetInput(MAN_TYPE.DATABASE) finds it.
            /// </summary>
            public FormInput(BaseFormMan baseMan) : base(baseMan, MAN_TYPE.SYSTEM_MAN, MAN_TYPE.DATABASE)
            {
            }

            public override int OnResponse(RequestObj ResObj)
            {
                BaseFormMan Form = (BaseFormMan)m_BaseMan;
                // On the UI thread the answer is handled directly; from any other thread it is
                // queued with PushMessage, and the test expects it to run on the UI thread.
                if (!Form.InvokeRequired)
                    return Form.OnResponse(ResObj);
                Form.PushMessage(ResObj);
                return 0;
            }
        }

        public TestFormMan()
        {
            m_nManType = MAN_TYPE.SYSTEM_MAN;
            AddInput(new FormInput(this));
        }

        public override int OnResponse(RequestObj ResObj)
        {
            // The thread is stored before the event is set; reversed, the test could read a stale
            // value.
            m_nResThread = Thread.CurrentThread.ManagedThreadId;
            m_evtRes.Set();
            return 0;
        }
    }

    public class BusTests
    {
        static string ReadLog()
        {
            // Every .log file in this folder is read and joined, so a check does not depend on
            // which file a line went to; file order is not fixed, which only suits contains- and
            // match-style checks.
            string strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusTestLog");
            return string.Concat(Directory.GetFiles(strFolder, "*.log").Select(File.ReadAllText));
        }

        [Fact]
        public void RequestReachesPeerAndAnswerUnwindsOverTwoHops()
        {
            TestMan Conf = new TestMan(MAN_TYPE.CON);
            TestMan Sys = new TestMan(MAN_TYPE.SYSTEM_MAN) { m_nForward = MAN_TYPE.DATABASE };
            TestMan Db = new TestMan(MAN_TYPE.DATABASE);
            Conf.Join(Sys, MAN_TYPE.SYSTEM_MAN);
            Sys.Join(Db, MAN_TYPE.DATABASE);

            RequestObj ReqObj = new RequestObj(REQ_TYPE.LOGIN);
            // The route is Conf to Sys, which forwards to Db; Db answers with 42.
            Conf.RequestEx(ref ReqObj, MAN_TYPE.SYSTEM_MAN);

            // Each hop sees its own immediate sender, not the original requester.
            Assert.Equal(MAN_TYPE.CON, Assert.Single(Sys.m_lstRequestor));
            Assert.Equal(MAN_TYPE.SYSTEM_MAN, Assert.Single(Db.m_lstRequestor));
            // Sys only relays the answer, so nothing rests there.
            Assert.Empty(Sys.m_lstRes);
            Assert.Equal(42, Assert.Single(Conf.m_lstRes).m_nParam);
        }

        [Fact]
        public void EventReachesEveryPeerOrTheListedTypes()
        {
            TestMan Sys = new TestMan(MAN_TYPE.SYSTEM_MAN);
            TestMan Conf = new TestMan(MAN_TYPE.CON);
            TestMan Db = new TestMan(MAN_TYPE.DATABASE);
            Conf.Join(Sys, MAN_TYPE.SYSTEM_MAN);
            Db.Join(Sys, MAN_TYPE.SYSTEM_MAN);

            // With no list, every linked peer gets the event; with a list, only those types do.
            // Conf therefore gets 1 event and Db gets 2.
            Sys.OnEventEx(new EventObj(EVENT_TYPE.NONE));
            Sys.OnEventEx(new EventObj(EVENT_TYPE.NONE), new List<MAN_TYPE> { MAN_TYPE.DATABASE });

            Assert.Single(Conf.m_lstEvt);
            Assert.Equal(2, Db.m_lstEvt.Count);
        }

        [Fact]
        public void PushedMessagesRunInOrderOnTheManagersThread()
        {
            TestMan Man = new TestMan(MAN_TYPE.CON);
            Man.StartMsgThread();
            for (int i = 1; i <= 3; i++)
                Man.PushMessage(new RequestObj { m_nParam = i });
            // The assertions right after this rely on the three queued messages having been
            // handled, and on the push after stopping not being handled.
            Man.StopMsgThread();
            Man.PushMessage(new RequestObj { m_nParam = 4 });

            Assert.Equal(new[] { 1, 2, 3 }, Man.m_lstRes.Select(x => x.m_nParam));
            // All three ran on one thread, and that thread is not the test thread.
            Assert.Single(Man.m_lstResThread.Distinct());
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, Man.m_lstResThread[0]);
        }

        [Fact]
        public void FormManagerRunsAnAnswerFromAnotherThreadOnItsUiThread()
        {
            TestFormMan Form = null;
            ManualResetEvent evtReady = new ManualResetEvent(false);
            Thread thUi = new Thread(() =>
            {
                Form = new TestFormMan();
                // Reading Handle creates the window handle; InvokeRequired and BeginInvoke need it
                // when called from other threads.
                IntPtr hWnd = Form.Handle;
                Form.StartMsgThread();
                evtReady.Set();
                // The message loop keeps the UI thread alive until ExitThread is invoked on it.
                Application.Run();
            });
            // Windows Forms controls need a single-threaded apartment.
            thUi.SetApartmentState(ApartmentState.STA);
            thUi.Start();
            // The timeouts make the test fail instead of hanging if the UI thread never starts or
            // the answer never arrives.
            Assert.True(evtReady.WaitOne(10000));
            TestMan Db = new TestMan(MAN_TYPE.DATABASE);
            // Without the form's DATABASE port, Db could not send the answer back.
            Db.AcceptInput(Form.GetInput(MAN_TYPE.DATABASE));

            RequestObj ReqObj = new RequestObj(REQ_TYPE.LOGIN);
            // The request starts on the test thread, not the UI thread, so the answer is expected
            // to reach FormInput with InvokeRequired true.
            Form.RequestEx(ref ReqObj, MAN_TYPE.DATABASE);

            Assert.True(Form.m_evtRes.WaitOne(10000));
            Assert.Equal(thUi.ManagedThreadId, Form.m_nResThread);
            // ExitThread has to run on the UI thread to end its Application.Run; after that, Join
            // returns.
            Form.BeginInvoke(new Action(Application.ExitThread));
            thUi.Join();
        }

        [Fact]
        public void RequestToATypeWithNoPortIsRefusedAndLogged()
        {
            TestMan Man = new TestMan(MAN_TYPE.CON);
            // The distinctive sequence number lets the test find its own line in the shared log
            // text.
            RequestObj ReqObj = new RequestObj(REQ_TYPE.LOGIN) { m_nSeqID = 9100517 };

            // With no port to CHANNEL, the test expects -1, a route left without this hop, and a
            // NO INPUT log line naming the sender and destination.
            Assert.Equal(-1, Man.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL));
            Assert.Equal(MAN_TYPE.NONE, ReqObj.PeekLastManType());
            Assert.Contains(string.Format("SEQ(9100517) FROM({0}) DEST MAN({1}) - NO INPUT", MAN_TYPE.CON, MAN_TYPE.CHANNEL), ReadLog());
        }

        [Fact]
        public void LogManagerWritesTheLineWithTimeAndLevel()
        {
            LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, "bus log check 5521", SUB_LOG_TYPE.FILE);

            // The line format is a millisecond timestamp, then the level and sub-log type in
            // brackets, then the class name of the object passed as sender, then the text. (?m)
            // makes ^ and $ match per line, and \r? allows CRLF endings.
            Assert.Matches(new Regex(@"(?m)^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} \[TRACE\] \[FILE\] BusTests bus log check 5521\r?$"), ReadLog());
        }
    }
}
