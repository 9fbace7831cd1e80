/*
 * Subscriber to the central hub that passes every item through a filter and delivers accepted
 * items to EvtLogHandler in one of two ways. With AutoHandelEvent, each accepted item goes to a
 * private task queue, so handlers run on background tasks in arrival order; otherwise items wait
 * in infoQueue until the owner calls ReleaseLogQueue on a thread of its choice. It subscribes to
 * the hub in its constructor and unsubscribes in Dispose, which disposing a component set as
 * keeper also triggers.
 */
using System;
using System.Collections.Concurrent;

namespace FoundationStone.Information
{
    /// <summary>
    /// 信息广播器
    /// </summary>
    /// <remarks>用于收取模块产生的信息条目</remarks>
    public class InformationBroadcaster : IDisposable
    {
        /// <summary>
        /// 信息条目过滤方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public delegate bool FUNInfoItemFilter(InfoItem item);

        /// <summary>
        /// 是否使用代理模式,否则使用哨兵(Sentinal)模式
        /// </summary>
        public readonly bool AutoHandelEvent;

        /// <summary>
        /// 信息条目的中枢
        /// </summary>
        private InformationCenter Host;

        /// <summary>
        /// 信息过滤器
        /// </summary>
        private FUNInfoItemFilter fliter;

        /// <summary>
        /// 产生信息的方法
        /// </summary>
        /// <param name="item"></param>
        public delegate void FUNLog(InfoItem item);

        /// <summary>
        /// 产生信息的事件
        /// </summary>
        public event FUNLog EvtLogHandler;

        /// <summary>
        /// 释放信息队列
        /// </summary>
        public ConcurrentQueue<InfoItem> infoQueue = new ConcurrentQueue<InfoItem>();

        /// <summary>
        /// 被监听对象的注册码
        /// </summary>
        /// <remarks>近似为悬挂指针</remarks>
        object keeper;

        /// <summary>
        /// 任务队列
        /// </summary>
        _TaskQueue taskQueue;

        /// <summary>
        /// 是否成功被清理
        /// </summary>
        bool disposed;

        /// <summary>
        /// The task queue exists only in automatic mode; the hub must not be shut down yet, since
        /// Instance throws after ShutDown.
        /// </summary>
        public InformationBroadcaster(FUNInfoItemFilter fliter_, bool autoHandleEvent_)
        {
            AutoHandelEvent = autoHandleEvent_;
            if (AutoHandelEvent)
            {
                taskQueue = new _TaskQueue();
            }
            Host = InformationCenter.Instance;
            Host.EvtInformationOutput += Host_EvtInformationOutput;
            this.fliter = fliter_;
        }

        /// <summary>
        /// 安全地设置被监听的对象(信息潜在拥有者)
        /// </summary>
        /// <param name="keeper_"></param>
        public void SetRawKeeper(object keeper_)
        {
            // The keeper can be set once; a second call throws even with the same object.
            if (keeper != null) { throw new InvalidOperationException("Keeper已经被设置"); }
            keeper = keeper_;
        }

        /// <summary>
        /// 安全地设置被监听的对象
        /// </summary>
        /// <param name="keeper_"></param>
        public void SetKepper(System.ComponentModel.Component keeper_)
        {
            SetRawKeeper(keeper_);
            keeper_.Disposed += keeper_Disposed;
        }

        private void keeper_Disposed(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs on the hub's worker thread for every item; an exception thrown here is caught by
        /// the hub, so this broadcaster misses that item while other subscribers still receive it.
        /// </summary>
        private void Host_EvtInformationOutput(InfoItem info)
        {
            if (fliter(info))
            {
                if (AutoHandelEvent)
                {
                    // Queuing keeps slow handlers off the hub's worker and keeps items in order,
                    // since the task queue runs one action at a time.
                    taskQueue.AddTask(delegate
                    {
                        TriggerAutoLogHandler(info);
                    });
                }
                else
                {
                    infoQueue.Enqueue(info);
                }
            }
        }

        /// <summary>
        /// 手动触发自动Log处理器
        /// </summary>
        /// <param name="item"></param>
        private void TriggerAutoLogHandler(InfoItem item)
        {
            if (EvtLogHandler != null)
            {
                EvtLogHandler(item);
            }
        }

        /// <summary>
        /// 释放Log队列
        /// </summary>
        public void ReleaseLogQueue()
        {
            InfoItem nInfo = null;
            // Drains every item present, including ones added while draining; with no handler
            // attached, items are still dequeued and dropped.
            while (infoQueue.TryDequeue(out nInfo))
            {
                if (nInfo != null && EvtLogHandler != null)
                {
                    EvtLogHandler(nInfo);
                }
            }
        }

        public void Dispose()
        {
            // Later calls return here, so a second Dispose does not unsubscribe again.
            if (disposed) { return; }
            Host.EvtInformationOutput -= Host_EvtInformationOutput;

            disposed = true;
        }
    }
}
