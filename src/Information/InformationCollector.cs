/*
 * Per-module front end for logging: each level method wraps the message and optional exception in
 * an InfoItem tagged with the module's card and that level, then enqueues it on the hub. The
 * single-argument overloads send an empty message and call the virtual two-argument ones, so a
 * subclass that overrides those also changes the exception-only calls. FakeInformationCollector
 * overrides every level method to write straight to System.Diagnostics.Trace, so its null card is
 * never put into an item.
 */
using System;

namespace FoundationStone.Information
{
    /// <summary>
    /// 信息收集器
    /// </summary>
    /// <remarks>每个模块各自拥有一个收集器。</remarks>
    public class InformationCollector
    {
        /// <summary>
        /// 信息中枢
        /// </summary>
        private readonly InformationCenter Host;

        /// <summary>
        /// 手持模块的名片
        /// </summary>
        private ModelManagement.ModelIDCard model;

        public InformationCollector(ModelManagement.ModelIDCard model_)
        {
            // Fetching the hub here creates it on first use, and throws once the hub has been shut
            // down.
            this.Host = InformationCenter.Instance;
            this.model = model_;
        }

        /// <summary>
        /// 调试
        /// </summary>
        /// <param name="message">调试消息</param>
        /// <param name="exception">异常</param>
        public virtual void Debug(string message, Exception exception = null)
        {
            // The four-argument InfoItem constructor leaves the sub-level empty, so these items
            // never count as operation records.
            Host.SendItem(new InfoItem(model, InfoItemLevel.DEBUG, message, exception));
        }

        /// <summary>
        /// 调试
        /// </summary>
        /// <param name="exception"></param>
        public void Debug(Exception exception)
        {
            // An empty message with only the exception; the exception text still shows when the
            // item is formatted.
            Debug("", exception);
        }

        /// <summary>
        /// 信息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public virtual void Info(string message, Exception exception = null)
        {
            Host.SendItem(new InfoItem(model, InfoItemLevel.INFO, message, exception));
        }

        /// <summary>
        /// 信息
        /// </summary>
        /// <param name="exception"></param>
        public void Info(Exception exception)
        {
            Info("", exception);
        }

        /// <summary>
        /// 警告
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public virtual void Warn(string message, Exception exception = null)
        {
            Host.SendItem(new InfoItem(model, InfoItemLevel.WARN, message, exception));
        }

        /// <summary>
        /// 警告
        /// </summary>
        /// <param name="exception"></param>
        public void Warn(Exception exception)
        {
            Warn("", exception);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public virtual void Error(string message, Exception exception = null)
        {
            Host.SendItem(new InfoItem(model, InfoItemLevel.ERROR, message, exception));
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="exception"></param>
        public void Error(Exception exception)
        {
            Error("", exception);
        }

        /// <summary>
        /// 致命错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public virtual void Fatal(string message, Exception exception = null)
        {
            Host.SendItem(new InfoItem(model, InfoItemLevel.FATAL, message, exception));
        }

        /// <summary>
        /// 致命错误
        /// </summary>
        /// <param name="exception"></param>
        public void Fatal(Exception exception)
        {
            Fatal("", exception);
        }
    }

    /// <summary>
    /// 假的信息收集器，所有信息直接走外部控制台
    /// </summary>
    public class FakeInformationCollector : InformationCollector
    {
        /// <summary>
        /// The base constructor still runs, so even this collector fetches the hub and fails after
        /// ShutDown.
        /// </summary>
        public FakeInformationCollector() : base(null)
        {
        }

        public override void Debug(string message, Exception exception = null)
        {
            string mess = "[Debug]" + message;
            // A null exception adds nothing; otherwise its full ToString output, including the
            // stack trace, follows on a new line marked "^异常详情:".
            if (exception != null) { mess += "\r\n^异常详情:" + exception.ToString(); }
            System.Diagnostics.Trace.WriteLine(mess);
        }

        public override void Info(string message, Exception exception = null)
        {
            string mess = "[Info]" + message;
            if (exception != null) { mess += "\r\n^异常详情:" + exception.ToString(); }
            System.Diagnostics.Trace.WriteLine(mess);
        }

        public override void Warn(string message, Exception exception = null)
        {
            string mess = "[Warn]" + message;
            if (exception != null) { mess += "\r\n^异常详情:" + exception.ToString(); }
            System.Diagnostics.Trace.WriteLine(mess);
        }

        public override void Error(string message, Exception exception = null)
        {
            string mess = "[Error]" + message;
            if (exception != null) { mess += "\r\n^异常详情:" + exception.ToString(); }
            System.Diagnostics.Trace.WriteLine(mess);
        }

        public override void Fatal(string message, Exception exception = null)
        {
            // The fatal label reads "[Fatal Error]", unlike the single-word labels of the other
            // levels.
            string mess = "[Fatal Error]" + message;
            if (exception != null) { mess += "\r\n^异常详情:" + exception.ToString(); }
            System.Diagnostics.Trace.WriteLine(mess);
        }
    }
}
