/*
 * Tests the information pipeline. Collectors write items to the process-wide center, and
 * broadcasters hand them to their handlers. This happens either when the queue is released,
 * through Hub.Receive, or by itself when autoCallBack is set. The tests check level and module
 * filters, ordering, isolation between broadcasters, tolerance of throwing handlers, item text,
 * debug and operation texts, trace output from the fake collector, and stopping a broadcaster with
 * its keeper.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using FoundationStone.Information;
using FoundationStone.ModelManagement;
using Xunit;

namespace FoundationStone.Tests
{
    // 名片和信息中枢为整个进程共用,用到它们的测试类同属一个串行的集合
    [Collection("Cards")]
    public class InformationTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own tag and picks only
        /// its own items out of the shared center.
        /// </summary>
        readonly string tag = Guid.NewGuid().ToString("N");

        public InformationTests()
        {
            // Collectors look up cards by module name, so the cards are loaded before each test.
            ModelIDCard.InitializeCard();
        }

        [Fact]
        public void QueueBroadcasterHandsOverEveryLevelAndFiltersByModule()
        {
            // The broadcaster with no module argument takes items from both modules, while the
            // "TestB" one takes only that module's items.
            var broadcaster = InformationFactory.CreateBroadcaster();
            var broadcasterB = InformationFactory.CreateBroadcaster("TestB");
            foreach (var collector in new[] { InformationFactory.CreateCollector("TestA"), InformationFactory.CreateCollector("TestB") })
            {
                collector.Info(tag);
                collector.Warn(tag);
                collector.Error(tag);
                collector.Fatal(tag, new Exception("短路"));
            }

            // Expects 8 items: 4 levels from each of 2 collectors, in the order they were written.
            var all = Hub.Receive(broadcaster, tag, 8);
            var levels = new[] { InfoItemLevel.INFO, InfoItemLevel.WARN, InfoItemLevel.ERROR, InfoItemLevel.FATAL };
            Assert.Equal(levels.Concat(levels), all.Select(item => item.Level));
            Assert.Equal("TestA", all[0].Model.Name);
            Assert.Equal("TestB", all[7].Model.Name);
            Assert.Equal("短路", all[7].Exception.Message);

            var onlyB = Hub.Receive(broadcasterB, tag, 4);
            Assert.Equal(levels, onlyB.Select(item => item.Level));
            Assert.All(onlyB, item => Assert.Equal("TestB", item.Model.Name));
        }

        [Fact]
        public void AutoCallBackBroadcasterRaisesItsHandlerInOrder()
        {
            var got = new ConcurrentQueue<string>();
            // With autoCallBack the handler is raised without calling ReleaseLogQueue, so the test
            // only waits for the count.
            var broadcaster = InformationFactory.CreateBroadcaster(autoCallBack: true);
            broadcaster.EvtLogHandler += item => { if (item.Message.StartsWith(tag)) { got.Enqueue(item.Message); } };
            var collector = InformationFactory.CreateCollector("TestA");
            for (int i = 0; i < 5; i++)
            {
                collector.Info(tag + i);
            }

            Assert.True(SpinWait.SpinUntil(() => got.Count == 5, 10000));
            // The five items must arrive in the order they were written.
            Assert.Equal(Enumerable.Range(0, 5).Select(i => tag + i), got);
        }

        [Fact]
        public void SlowAutoCallBackHandlerHoldsUpNoOtherBroadcaster()
        {
            var started = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            var slow = InformationFactory.CreateBroadcaster(autoCallBack: true);
            // The handler blocks on the first tagged item until the gate opens.
            slow.EvtLogHandler += item => { if (item.Message.StartsWith(tag)) { started.Set(); gate.Wait(); } };
            var control = InformationFactory.CreateBroadcaster();
            var collector = InformationFactory.CreateCollector("TestA");
            try
            {
                collector.Info(tag + "1");
                Assert.True(started.Wait(10000));
                collector.Info(tag + "2");
                // Both items still reach the queue-mode control broadcaster while the slow handler
                // is blocked.
                Assert.Equal(2, Hub.Receive(control, tag, 2).Count);
            }
            finally
            {
                // Opening the gate in finally frees the blocked handler even when an assertion
                // fails.
                gate.Set();
            }
        }

        [Fact]
        public void HandlerThatThrowsStopsNoDelivery()
        {
            InformationCenter.FUNProcessInfomation thrower = item =>
            {
                // Throws only for the "坏" item, which checks that the later "好" item is still
                // delivered.
                if (item.Message == tag + "坏") { throw new InvalidOperationException("处理失败"); }
            };
            // The center is process-wide, so the handler is removed in finally to keep it out of
            // other tests.
            InformationCenter.Instance.EvtInformationOutput += thrower;
            try
            {
                var broadcaster = InformationFactory.CreateBroadcaster();
                var collector = InformationFactory.CreateCollector("TestA");
                collector.Info(tag + "坏");
                collector.Info(tag + "好");
                Assert.Equal(new[] { tag + "坏", tag + "好" }, Hub.Receive(broadcaster, tag, 2).Select(item => item.Message));
            }
            finally
            {
                InformationCenter.Instance.EvtInformationOutput -= thrower;
            }
        }

        [Fact]
        public void ItemReadsTimeModuleLevelAndMessage()
        {
            var card = ModelIDCard.GetCardWithName("TestA");
            var item = new InfoItem(card, InfoItemLevel.WARN, "低电压", null);
            // The layout is time, [readable module name], [level name] and message. With an
            // exception, "[异常信息]" and the exception's ToString() follow the message.
            Assert.Equal(item.Time.ToString("HH:mm:ss") + " [测试模块A][WARN]低电压", item.ToString());
            var exc = new Exception("断线");
            var failed = new InfoItem(card, InfoItemLevel.FATAL, "读取失败", exc);
            // FATAL prints as FATAL_ERROR.
            Assert.Equal(failed.Time.ToString("HH:mm:ss") + " [测试模块A][FATAL_ERROR]读取失败[异常信息]" + exc, failed.ToString());
            // An unknown level prints as UNKNOW_LEVEL with its number, here 7.
            Assert.Equal("UNKNOW_LEVEL(7)", InfoItemLevel.PhaseString(7));
        }

        [Fact]
        public void DebugCollectorWritesLogAndOperationTexts()
        {
            // Lets plain debug items and operation items through, so all 8 texts arrive.
            var broadcaster = InformationFactory.CreateBroadcaster(allowDebug: true, refuseOperationInfo: false);
            var debug = InformationFactory.CreateDebugCollector("TestA");
            debug.Log(tag + "开始");
            // One operation gives three items: start, result and finish with extra info.
            debug.Operate(tag + "对焦").Result("清晰").Finish("用时1秒");
            // With true, the button's start text already ends with "完成". The failure item carries
            // the exception, which is read back as got[5].
            debug.OperateButton(tag + "急停", true).Failed(new Exception("无响应"));
            debug.OperateProcess(tag + "扫描", false).Finish();

            var got = Hub.Receive(broadcaster, tag, 8);
            Assert.Equal(new[]
            {
                tag + "开始",
                "执行 " + tag + "对焦(操作) ...",
                tag + "对焦(操作) 的结果为:清晰",
                tag + "对焦(操作) 已完成。相关信息:用时1秒",
                "执行 " + tag + "急停(按钮) ,完成",
                tag + "急停(按钮) 遇到问题而失败",
                "执行 " + tag + "扫描(流程) ...",
                tag + "扫描(流程) 已完成。",
            }, got.Select(item => item.Message));
            Assert.All(got, item => Assert.Equal(InfoItemLevel.DEBUG, item.Level));
            Assert.Equal("", got[0].SubLevel);
            // Only the plain Log item has an empty SubLevel; every operation text is tagged
            // OPERATION.
            Assert.All(got.Skip(1), item => Assert.Equal(DebugInformationCollector.OPERATION, item.SubLevel));
            Assert.Equal("无响应", got[5].Exception.Message);
        }

        [Fact]
        public void FilterLetsDebugAndOperationItemsThroughOnlyWhenAllowed()
        {
            var noDebug = InformationFactory.CreateBroadcaster();
            var plainDebug = InformationFactory.CreateBroadcaster(allowDebug: true);
            // Three filter settings: no debug, debug without operations, and debug with
            // operations.
            var allDebug = InformationFactory.CreateBroadcaster(allowDebug: true, refuseOperationInfo: false);
            var debug = InformationFactory.CreateDebugCollector("TestB");
            debug.Log(tag + "日志");
            debug.Operate(tag + "归零");
            InformationFactory.CreateCollector("TestB").Info(tag + "结束");

            string[] Messages(InformationBroadcaster broadcaster, int count) => Hub.Receive(broadcaster, tag, count).Select(item => item.Message).ToArray();
            // The default broadcaster lets through only the non-debug item.
            Assert.Equal(new[] { tag + "结束" }, Messages(noDebug, 1));
            Assert.Equal(new[] { tag + "日志", tag + "结束" }, Messages(plainDebug, 2));
            // Only this broadcaster also gets the operation start text.
            Assert.Equal(new[] { tag + "日志", "执行 " + tag + "归零(操作) ...", tag + "结束" }, Messages(allDebug, 3));
        }

        [Fact]
        public void FakeCollectorWritesToTrace()
        {
            var text = new StringWriter();
            var listener = new TextWriterTraceListener(text);
            var exc = new Exception("过热");
            Trace.Listeners.Add(listener);
            try
            {
                InformationFactory.CreateFakeCollector().Warn(tag, exc);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            // The listener is flushed so the writer holds all of the text before it is read.
            listener.Flush();
            // The fake collector writes "[Warn]", the message, a line break and then "^异常详情:" with
            // the exception.
            Assert.Contains("[Warn]" + tag + "\r\n^异常详情:" + exc, text.ToString());
        }

        [Fact]
        public void BroadcasterStopsWithItsKeeper()
        {
            var kept = InformationFactory.CreateBroadcaster();
            var control = InformationFactory.CreateBroadcaster();
            var keeper = new Component();
            // Ties the broadcaster's life to the component.
            kept.SetKepper(keeper);
            // A second keeper is rejected once one is set.
            Assert.Throws<InvalidOperationException>(() => kept.SetRawKeeper(new object()));
            keeper.Dispose();

            InformationFactory.CreateCollector("TestA").Info(tag);
            // The control broadcaster gets the item, which shows the item was written.
            Assert.Single(Hub.Receive(control, tag, 1));
            // A count of 0 ends the wait after one release. The empty result shows the disposed
            // keeper stopped its broadcaster.
            Assert.Empty(Hub.Receive(kept, tag, 0));
        }
    }
}
