/*
 * Process-wide hub: modules enqueue items with SendItem from any thread, and one background worker
 * dequeues them and hands each to every subscriber of EvtInformationOutput. The instance is
 * created lazily on first access to Instance, and its worker is set up in the constructor.
 * ShutDown cancels the worker and spins until it ends; after that Instance throws, so no new
 * collector or broadcaster can be made.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FoundationStone.Information
{
    /// <summary>
    /// 信息中枢
    /// </summary>
    /// <remarks>负责收集和分发所有的信息条目。</remarks>
    public class InformationCenter
    {
        /// <summary>
        /// 处理信息
        /// </summary>
        /// <param name="info"></param>
        public delegate void FUNProcessInfomation(InfoItem info);

        /// <summary>
        /// 供模块调准的方式
        /// </summary>
        static InformationCenter instance;

        /// <summary>
        /// 静态构造时的进入
        /// </summary>
        static object instanceEntrance = new object();

        /// <summary>
        /// 之否已经被关闭
        /// </summary>
        static bool isShutDown = false;

        public static InformationCenter Instance
        {
            get
            {
                // The lock guards both creation and the shutdown flag, so threads racing on first
                // access still share one instance.
                lock (instanceEntrance)
                {
                    if (isShutDown) { throw new InvalidOperationException("已结束化,模块无法被调用。"); }

                    if (instance == null)
                    { instance = new InformationCenter(); }
                    return instance;
                }
            }
        }

        /// <summary>
        /// 关闭信息中枢,中枢无法再重新开启
        /// </summary>
        public static void ShutDown()
        {
            InformationCenter center;
            lock (instanceEntrance)
            {
                isShutDown = true;
                // Shutting down before any access only sets the flag, so the hub can never be
                // created afterwards.
                if (instance == null) { return; }
                center = instance;
                center.worker.CancelAsync();
            }
            //在锁外等待,处理信息的事件在关闭期间仍可访问 Instance
            while (center.worker.IsBusy) { Thread.SpinWait(1); }
        }

        /// <summary>
        /// 待处理的信息条目队列
        /// </summary>
        ConcurrentQueue<InfoItem> infoQueue = new ConcurrentQueue<InfoItem>();

        System.ComponentModel.BackgroundWorker worker;

        /// <summary>
        /// 构造函数(不能调用)
        /// </summary>
        private InformationCenter()
        {
            InitWorker();
        }

        /// <summary>
        /// 初始化自动运行线程
        /// </summary>
        private void InitWorker()
        {
            worker = new System.ComponentModel.BackgroundWorker();
            worker.WorkerSupportsCancellation = true;

            worker.DoWork += AnmInformationUpdateWorker;
            worker.RunWithoutContext();
        }

        /// <summary>
        /// 后台处理工作进程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnmInformationUpdateWorker(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each pass delivers at most one item; items still queued when cancellation is seen
            // are never delivered.
            while (!worker.CancellationPending)
            {
                InfoItem info;
                if (infoQueue.TryDequeue(out info))
                {
                    // The delegate is copied once per item, so a subscriber added or removed
                    // during delivery takes effect from the next item.
                    var handlers = EvtInformationOutput;
                    if (handlers != null)
                    {
                        //一个处理方法出错,不影响其他处理方法和之后的条目
                        foreach (FUNProcessInfomation handler in handlers.GetInvocationList())
                        {
                            try
                            {
                                handler(info);
                            }
                            catch
                            { }
                        }
                    }
                }

                // Spins even after a delivery, so an empty queue keeps this thread busy-polling
                // rather than blocking.
                Thread.SpinWait(1);
            }
        }

        /// <summary>
        /// 投送到中枢处理
        /// </summary>
        /// <param name="item"></param>
        public void SendItem(InfoItem item)
        {
            // Returns at once; delivery happens later on the worker thread, in enqueue order.
            infoQueue.Enqueue(item);
        }

        /// <summary>
        /// 信息输出事件
        /// </summary>
        public event FUNProcessInfomation EvtInformationOutput;
    }
}
