/*
 * Tests small helpers. A timed buffer is valid only within its shelf time, and a cancel handle
 * throws until it is reset. A periodic updater keeps running through handler errors and can be
 * stopped even from a waiting UI thread. Message-link text is built for chained exceptions and for
 * error lists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FoundationStone.Information;
using Xunit;

namespace FoundationStone.Tests
{
    public class HelperTests
    {
        [Fact]
        public void BufferIsValidOnlyWithinItsShelfTime()
        {
            // A buffer that was never set is invalid.
            Assert.False(new BufferManager<int>().Get().isValid);

            var fresh = new BufferManager<int>(TimeSpan.FromSeconds(10));
            fresh.Set(42);
            var snap = fresh.Get();
            Assert.True(snap.isValid);
            Assert.Equal(42, snap.value);

            var stale = new BufferManager<int>(TimeSpan.FromMilliseconds(20));
            stale.Set(7);
            // Polls until the 20 ms shelf time has passed, for at most 5 s. After that the value
            // can still be read but is marked invalid.
            Assert.True(SpinWait.SpinUntil(() => !stale.Get().isValid, 5000));
            Assert.Equal(7, stale.Get().value);
        }

        [Fact]
        public void CancelHandleThrowsUntilReset()
        {
            var handle = new FunctionCancelHandle();
            handle.Check();
            handle.SetCancel();
            Assert.Throws<OperationCanceledException>(() => handle.Check());
            handle.Reset();
            handle.Check();
        }

        [Fact]
        public void UpdaterRepeatsThroughErrorsUntilStopped()
        {
            int runs = 0;
            var updater = new PeriodicalUpdater(0.01f);
            updater.EvtUpdate += () =>
            {
                Interlocked.Increment(ref runs);
                // Every update throws, so reaching three runs shows the errors do not end the
                // loop.
                throw new InvalidOperationException("update failed");
            };
            updater.Start();
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref runs) >= 3, 10000));
            updater.Stop();
            updater.WaitStop();
            Assert.False(updater.IsBusy);
            int stoppedAt = Volatile.Read(ref runs);
            // If any run happened after WaitStop, the count would grow during this pause.
            Thread.Sleep(100);
            Assert.Equal(stoppedAt, Volatile.Read(ref runs));
        }

        [Fact]
        public void UpdaterWaitStopReturnsOnAWaitingUIThread()
        {
            var updater = new PeriodicalUpdater(0.01f);
            // LongRunning gives this work its own thread, so the waiting context set there is not
            // shared with other tests.
            var stopping = Task.Factory.StartNew(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WaitingUIContext());
                updater.Start();
                updater.Stop();
                updater.WaitStop();
            }, TaskCreationOptions.LongRunning);
            // A hang here means WaitStop waited for a callback that the context never runs.
            Assert.True(stopping.Wait(10000));
        }

        /// <summary>
        /// 界面线程的同步上下文:投送的回调要等线程空闲才运行,线程一直在等待时永不运行
        /// </summary>
        class WaitingUIContext : SynchronizationContext
        {
            /// <summary>
            /// Drops every posted callback, just as a UI thread that is stuck waiting never gets to
            /// them.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            { }
        }

        [Fact]
        public void MessageLinkHoldsTheWholeChain()
        {
            var chain = new Exception("outer", new Exception("mid", new Exception("inner")));
            // The top message comes first, and the whole chain follows in brackets joined by "->".
            // A lone exception gives only its own message.
            Assert.Equal("outer(Inner:outer->mid->inner)", chain.GetMessageLink());
            Assert.Equal("plain", new Exception("plain").GetMessageLink());
        }

        [Fact]
        public void MessageLinksCountAndNumberTheErrors()
        {
            var nl = Environment.NewLine;
            // Null entries are skipped, so three entries give a count of 2 and are numbered (1)
            // and (2). An empty list gets the zero-count sentence.
            Assert.Equal("共计2个错误:" + nl + "(1)a" + nl + "(2)b" + nl,
                new[] { new Exception("a"), null, new Exception("b") }.GetMessageLinks());
            Assert.Equal("共计0个错误。", new Exception[0].GetMessageLinks());

            // Only the faulted task adds an error, so the count is 1 and the text holds its
            // message.
            var tasks = new[] { Task.CompletedTask, Task.FromException(new Exception("motor fault")) };
            var text = tasks.GetExceptionMessagesLink();
            Assert.StartsWith("共计1个错误:", text);
            Assert.Contains("motor fault", text);
        }
    }
}
