/*
 * Starts a BackgroundWorker while no synchronization context is current, so it binds to no UI
 * thread. Its completion events run on pool threads and IsBusy clears without waiting for the
 * calling thread to become free.
 */
using System.ComponentModel;
using System.Threading;

namespace FoundationStone
{
    /// <summary>
    /// 后台工作器助手
    /// </summary>
    internal static class BackgroundWorkerHelper
    {
        /// <summary>
        /// 启动工作器,不在当前的同步上下文(如界面线程)登记,工作结束后 IsBusy 即清除,不等该线程处理
        /// </summary>
        public static void RunWithoutContext(this BackgroundWorker worker)
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                worker.RunWorkerAsync();
            }
            finally
            {
                // The caller's context is restored in finally, so it is kept even when
                // RunWorkerAsync throws, for example on a worker that is already busy.
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
