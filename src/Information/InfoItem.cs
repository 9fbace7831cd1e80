/*
 * Immutable log entry carrying the creating module's card, a numeric level, an optional sub-level
 * tag, a message and an exception, stamped with local time at construction; InfoItemLevel maps the
 * numeric levels to the display names that ToString uses.
 */
using System;

namespace FoundationStone.Information
{
    /// <summary>
    /// 信息条目
    /// </summary>
    public class InfoItem
    {
        /// <summary>
        /// 时间
        /// </summary>
        private DateTime time;
        public DateTime Time
        {
            get
            {
                return time;
            }
        }

        /// <summary>
        /// 创建此条目的模块
        /// </summary>
        private ModelManagement.ModelIDCard model;
        public ModelManagement.ModelIDCard Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// 级别,抛弃了log4net的一堆级别
        /// </summary>
        private int level;
        /// <summary>
        /// A plain int, so any value can be stored; InfoItemLevel only names -1 to 3.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// 子级别,允许某一级别下定义特化的操作
        /// </summary>
        private string subLevel;
        public string SubLevel
        {
            get
            {
                return subLevel;
            }
        }

        /// <summary>
        /// 信息条目携带的信息
        /// </summary>
        private string message;
        public string Message
        {
            get
            {
                return message;
            }
        }

        /// <summary>
        /// 异常对象
        /// </summary>
        private Exception exception;
        public Exception Exception
        {
            get
            {
                return exception;
            }
        }

        /// <summary>
        /// 创建信息条目
        /// </summary>
        /// <param name="model_"></param>
        /// <param name="level_"></param>
        /// <param name="subLevel_"></param>
        /// <param name="message_"></param>
        /// <param name="exception_"></param>
        public InfoItem(ModelManagement.ModelIDCard model_, int level_, string subLevel_, string message_, Exception exception_)
        {
            // The time is taken when the item is created, not when the hub later hands it out.
            time = DateTime.Now;
            model = model_;
            level = level_;
            subLevel = subLevel_;
            message = message_;
            exception = exception_;
        }

        /// <summary>
        /// Gives an empty sub-level, which never equals the operation tag "OP" that the broadcaster
        /// filter checks.
        /// </summary>
        public InfoItem(ModelManagement.ModelIDCard model_, int level_, string message_, Exception exception_) :
            this(model_, level_, "", message_, exception_)
        { }

        /// <summary>
        /// 把条目变成格式化的信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string exceptionString = "";
            if (exception != null) { exceptionString = "[异常信息]" + exception.ToString(); }
            // Reads ReadableName from the card, so the entry needs a non-null card here; a WARN
            // entry made at 14:03:07 with message "m" reads "14:03:07 [name][WARN]m", followed by
            // "[异常信息]" and the exception text when one is present.
            return time.ToString("HH:mm:ss") + " [" + this.model.ReadableName + "][" + InfoItemLevel.PhaseString(this.level) + "]" + this.message + exceptionString;
        }

    }

    /// <summary>
    /// 信息条目的分级
    /// </summary>
    public static class InfoItemLevel
    {
        /// <summary>
        /// 调试信息
        /// </summary>
        public const int DEBUG = -1;

        /// <summary>
        /// 运行信息
        /// </summary>
        public const int INFO = 0;

        /// <summary>
        /// 警告
        /// </summary>
        public const int WARN = 1;

        /// <summary>
        /// 错误
        /// </summary>
        public const int ERROR = 2;

        /// <summary>
        /// 致命错误
        /// </summary>
        public const int FATAL = 3;

        /// <summary>
        /// Levels outside -1 to 3 are not rejected; 7 becomes "UNKNOW_LEVEL(7)".
        /// </summary>
        public static string PhaseString(int level)
        {
            switch (level)
            {
                case DEBUG:
                    return "DEBUG";
                case INFO:
                    return "INFO";
                case WARN:
                    return "WARN";
                case ERROR:
                    return "ERROR";
                case FATAL:
                    return "FATAL_ERROR";
                default:
                    return "UNKNOW_LEVEL(" + level + ")";
            }
        }
    }
}
