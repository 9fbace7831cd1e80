/*
 * Calls EvtUpdate repeatedly on a BackgroundWorker, roughly every interval seconds, swallowing any
 * exception it throws. Start runs the worker through RunWithoutContext, Stop only requests
 * cancellation, and WaitStop spins until the worker has actually finished.
 */
using System;
using System.Threading;

namespace FoundationStone
{
    /// <summary>
    /// 周期的更新程序
    /// </summary>
    /// <remarks>后台中,周期的运行 EvtUpdate 方法,抛弃错误</remarks>
    public class PeriodicalUpdater : IStopWaitable, IStopable
    {
        /// <summary>
        /// 后台工作器
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgWorker;

        /// <summary>
        /// 更新的周期
        /// </summary>
        private float interval;

        public PeriodicalUpdater(float interval_)
        {
            bgWorker = new System.ComponentModel.BackgroundWorker();
            bgWorker.DoWork += bgWorker_DoWork;
            bgWorker.WorkerSupportsCancellation = true;
            this.interval = interval_;
        }

        /// <summary>
        /// 需要周期性完成的事件
        /// </summary>
        public event Action EvtUpdate;

        /// <summary>
        /// 开始工作
        /// </summary>
        public void Start()
        {
            bgWorker.RunWithoutContext();
        }

        private void bgWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // MinValue makes the first pass fire at once.
            DateTime nextWork = DateTime.MinValue;

            while (!bgWorker.CancellationPending)
            {
                var nval = DateTime.Now;

                if (nval >= nextWork)
                {
                    // The next time is fixed before the handler runs, so with interval 0.5 a run
                    // starting at t is followed by one at t+0.5; a run that lasts 0.8 s is
                    // followed by the next one immediately.
                    nextWork = nval.AddSeconds(interval);
                    try
                    {
                        if (EvtUpdate != null)
                        {
                            EvtUpdate();
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    // Between runs the loop keeps spinning instead of sleeping, so the worker
                    // thread stays busy.
                    Thread.SpinWait(10);
                }
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Returns at once; a running EvtUpdate call finishes before the loop checks
            // cancellation.
            bgWorker.CancelAsync();
        }

        public bool IsBusy
        {
            get
            {
                return bgWorker.IsBusy;
            }
        }

        public void WaitStop()
        {
            while (IsBusy)
            {
                Thread.SpinWait(1);
            }
        }
    }
}
