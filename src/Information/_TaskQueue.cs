/*
 * Serial runner: AddTask enqueues an action and starts one background task if none is running, and
 * that task runs queued actions one by one in order until the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoundationStone.Information
{
    /// <summary>
    /// 任务队列
    /// </summary>
    public class _TaskQueue
    {
        Queue<Action> actQueue = new Queue<Action>();

        volatile bool executing;

        public void AddTask(Action act)
        {
            lock (actQueue)
            {
                actQueue.Enqueue(act);
            }

            TryStartLink();
        }

        private void TryStartLink()
        {
            lock (actQueue)
            {
                // The flag is checked and set under the same lock that AnmActLink uses to clear it
                // on an empty queue, so an action added at any moment is either picked up by the
                // running loop or starts a new one, and two loops never run at once.
                if (executing) { return; }
                executing = true;
                Task.Run(AnmActLink);
            }
        }

        private void AnmActLink()
        {
            while (true)
            {
                Action act;
                lock (actQueue)
                {
                    if (actQueue.Count > 0)
                    {
                        act = actQueue.Dequeue();
                    }
                    else
                    {
                        executing = false;
                        break;
                    }
                }
                try
                {
                    // Runs outside the lock so AddTask is not blocked meanwhile; an exception is
                    // swallowed and the next action still runs.
                    act();
                }
                catch
                { }
            }
        }
    }
}
