/*
 * Runs fiscal protocol commands through a wrapped ProtoHandler on the calling thread and turns
 * their results into callbacks. Both Dispatch overloads and ExecuteSync wrap the command in a
 * TaskBag and hand it to ExecuteCommandInternal. That method raises StartProcessing, routes the
 * handler's low-paper signal to LowPaper for the duration, exchanges the packet, and then either
 * reports an error text or passes the output on. It also appends the protocol log to masist.log,
 * restores the previous low-paper handler and raises EndProcessing. Dispose clears every callback
 * and disposes the handler, after which Dispatch, ExecuteSync and the Bag setter throw
 * ObjectDisposedException.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using FiscalProto;

namespace KinderLink
{
    public class AsyncProtoHandler : IDisposable
    {
        class TaskBag
        {
            public CMD_Generic Command { get; set; }
            public string CmdText { get; set; }

            public Action<MOutput> ProcessAnswer { get; set; }
            public bool ReportErrorsToo { get; set; }
        }

        public Action StartProcessing;
        public Action EndProcessing;
        public Action<string> ReportError;
        public Action<bool> LowPaper;

        void DoReportError(string msg)
        {
            if (ReportError != null)
                ReportError(msg);
        }

        bool disposed = false;

        ProtoHandler ph;
        public ProtoHandler Proto { get { return ph; } }
        
        TargetBag bag;
        public TargetBag Bag { get { return bag; } set { CheckDisposed(); bag = value; } }

        public AsyncProtoHandler(TargetBag bag)
        {
            Bag = bag;

            ph = new ProtoHandler(bag);
        }

        void CheckDisposed()
        {
            if (disposed) throw new ObjectDisposedException("AsyncProtoHandler");
        }

        public void FinishAsyncTasks()
        {
            CheckDisposed();
        }

        #region Bloqueo/Desbloqueo

        public bool Lock()
        {
            return true;
        }

        public void Unlock()
        {
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (disposed) return;

            // This runs before disposed is set, so its CheckDisposed call still passes.
            FinishAsyncTasks();

            StartProcessing = null;
            EndProcessing = null;
            ReportError = null;
            LowPaper = null;

            if (ph != null)
                ph.Dispose();

            disposed = true;
        }
        #endregion

        /// <summary>
        /// onEnd runs after the exchange whether or not it failed; with sendErrorsToo, a null
        /// output is passed to proc instead of being reported.
        /// </summary>
        public void Dispatch(CMD_Generic cmd, Action<MOutput> proc, Action onEnd = null, bool inMain = false, bool sendErrorsToo = false)
        {
            CheckDisposed();

            TaskBag task = new TaskBag() { Command = cmd, ProcessAnswer = proc, ReportErrorsToo = sendErrorsToo };

            ExecuteCommandInternal(task);

            if (onEnd != null)
                onEnd();
        }

        /// <summary>
        /// Sends raw command text; failure is detected only from the handler's boolean result and
        /// reported as its LastError.
        /// </summary>
        public void Dispatch(string cmd, bool inMain = false)
        {
            CheckDisposed();

            TaskBag task = new TaskBag() { CmdText = cmd };

            ExecuteCommandInternal(task);
        }

        public void ExecuteSync(CMD_Generic cmd)
        {
            CheckDisposed();

            TaskBag task = new TaskBag() { Command = cmd };

            ExecuteCommandInternal(task);
        }

        /// <summary>
        /// Returns true when an error was reported, though the callers shown ignore it.
        /// </summary>
        bool ExecuteCommandInternal(TaskBag task)
        {
            bool err = false;

            Action<bool> previousLowPaper = ph.LowPaper;

            if (StartProcessing != null)
            {
                StartProcessing();
                // DoEvents lets the UI process StartProcessing's changes before the blocking
                // exchange.
                Application.DoEvents();
            }

            // The lambda reads LowPaper when the signal fires, so a handler assigned during the
            // exchange is still used.
            ph.LowPaper = (status) => {
                if (LowPaper != null)
                    LowPaper(status);
            };

            try
            {
                if (task.Command == null)
                {
                    err = !ph.ExchangePacket(task.CmdText);
                    if (err) DoReportError(ph.LastError);
                }
                else
                {
                    MOutput outp = ph.ExchangePacket(task.Command);

                    if (outp == null)
                    {
                        if (task.ReportErrorsToo && task.ProcessAnswer != null)
                            task.ProcessAnswer(null);
                        else
                        {
                            // The error text is read by reflection from OutputObject's ErrorCode
                            // property; if that type has no such property, the resulting exception
                            // is caught below and its message reported instead.
                            PropertyInfo p = task.Command.OutputObject.GetType().GetProperty("ErrorCode");
                            err = true;
                            DoReportError(p.GetValue(task.Command.OutputObject, null) as string);
                        }
                    }
                    else if (outp.ErrorCodeInt != 0)
                    {
                        err = true;
                        DoReportError(outp.ErrorCode);
                    }
                    else if (task.ProcessAnswer != null)
                        task.ProcessAnswer(outp);
                }

                if (ph.Log != null)
                {
                    // The relative path puts the log in the process's working directory; clearing
                    // it afterwards keeps the same lines from being appended twice.
                    System.IO.File.AppendAllLines("masist.log", ph.Log);
                    ph.Log.Clear();
                }
            }
            catch (Exception ex)
            {
                err = true;
                DoReportError(ex.Message);
            }

            // Runs after the catch, so the previous low-paper handler comes back even when the
            // exchange threw.
            ph.LowPaper = previousLowPaper;

            if (EndProcessing != null)
            {
                EndProcessing();
                Application.DoEvents();
            }

            return err;
        }
    }
}
