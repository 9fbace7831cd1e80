/*
 * Supplies the cards of two test modules and a class marked as module A. Hub collects tagged items
 * from a queue-mode broadcaster by releasing its queue until enough have arrived.
 */
using System.Collections.Generic;
using System.Threading;
using FoundationStone.Information;
using FoundationStone.ModelManagement;

namespace FoundationStone.Tests
{
    /// <summary>
    /// 测试模块A的名片
    /// </summary>
    public class TestCardA : ModelIDCard
    {
        /// <summary>
        /// Each card has its own UID and name; Name is the key used for lookups by module name.
        /// </summary>
        public override int UID => 9101;

        public override string Name => "TestA";

        public override string ReadableName => "测试模块A";
    }

    /// <summary>
    /// 测试模块B的名片
    /// </summary>
    public class TestCardB : ModelIDCard
    {
        public override int UID => 9102;

        public override string Name => "TestB";

        public override string ReadableName => "测试模块B";
    }

    /// <summary>
    /// 属于模块A的类
    /// </summary>
    [ModelMark("TestA")]
    class ModuleA
    {
        /// <summary>
        /// Called from inside ModuleA, so the collector is tied to the module named by the class's
        /// mark.
        /// </summary>
        public static InformationCollector CreateCollector() => InformationFactory.CreateThisModelCollector();
    }

    static class Hub
    {
        /// <summary>
        /// 从队列模式的广播器收取消息中带有标记的条目,直到收齐指定数目(至多等待10秒)
        /// </summary>
        public static List<InfoItem> Receive(InformationBroadcaster broadcaster, string tag, int count)
        {
            var got = new List<InfoItem>();
            // Only items whose message contains the tag are kept, which filters out items from
            // other tests in the shared center.
            broadcaster.EvtLogHandler += item => { if (item.Message.Contains(tag)) { got.Add(item); } };
            // Each spin releases the queue so items reach the handler. After 10 s it gives up and
            // returns whatever arrived, possibly fewer than count, which the callers' assertions
            // then catch.
            SpinWait.SpinUntil(() => { broadcaster.ReleaseLogQueue(); return got.Count >= count; }, 10000);
            return got;
        }
    }
}
