/*
 * Extension methods that turn exceptions, or the exceptions of a set of tasks, into one readable
 * text: GetExceptions collects each task's Exception, GetMessageLinks numbers and joins them, and
 * GetMessageLink flattens each inner-exception chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace FoundationStone.Information
{
    /// <summary>
    /// 异常助手
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// 获取一个异常的链式消息（包括内部异常的所有消息）
        /// </summary>
        /// <returns></returns>
        public static string GetMessageLink(this Exception lval)
        {
            StringBuilder b = new StringBuilder();
            b.Append(lval.Message);
            // The loop starts from the outer exception itself, so outer "A" with inner "B" gives
            // "A(Inner:A->B)"; without an inner exception only "A" is returned.
            if (lval.InnerException != null)
            {
                b.Append("(Inner:");
                Exception nval = lval;
                while (nval != null)
                {
                    b.Append(nval.Message);
                    nval = nval.InnerException;
                    if (nval != null)
                    {
                        b.Append("->");
                    }
                }
                b.Append(')');
            }

            return b.ToString();
        }

        public static string GetMessageLinks(this IEnumerable<Exception> excs)
        {
            int count = 0;
            StringBuilder res = new StringBuilder();
            StringBuilder msgs = new StringBuilder();
            foreach (Exception exc in excs)
            {
                // Null entries are skipped and not counted, so numbering stays consecutive: two
                // exceptions give the header "共计2个错误:" followed by "(1)..." and "(2)..." lines,
                // and none gives "共计0个错误。".
                if (exc != null)
                {
                    count++;
                    msgs.AppendFormat("({0})", count);
                    msgs.Append(exc.GetMessageLink());
                    msgs.AppendLine();
                }
            }

            res.AppendFormat("共计{0}个错误", count);
            if (count == 0) { res.Append("。"); }
            else
            {
                res.AppendLine(":");
                res.Append(msgs);
            }

            return res.ToString();
        }

        public static List<Exception> GetExceptions(this IEnumerable<Task> tsks)
        {
            List<Exception> res = new List<Exception>();
            foreach (Task tsk in tsks)
            {
                // Adds the Exception property of every task, which is null for a task that has not
                // faulted; GetMessageLinks later skips those nulls.
                res.Add(tsk.Exception);
            }
            return res;
        }

        public static string GetExceptionMessagesLink(this IEnumerable<Task> tsks)
        {
            return tsks.GetExceptions().GetMessageLinks();
        }
    }
}
