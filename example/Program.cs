/*
 * Runs a short demo that moves an in-memory stage three times and prints each result to the
 * console. A broadcaster writes every log item to the console, and a collector logs each move. The
 * moves are wrapped in a debug operation. Main then waits for its own closing message before
 * shutting the information center down.
 */
using System;
using System.Threading;
using FoundationStone.DeviceArchitecture;
using FoundationStone.Information;
using FoundationStone.ModelManagement;

namespace FoundationStone.Example
{
    /// <summary>
    /// 示例模块的名片
    /// </summary>
    public class ExampleCard : ModelIDCard
    {
        public override int UID => 1;

        public override string Name => "Example";

        public override string ReadableName => "示例";
    }

    /// <summary>
    /// 示例的位移台,位置只保存在内存中
    /// </summary>
    public class ExampleStage : Device, IMotion, IAskPos
    {
        private DistanceNum pos = 0 * NUnit.Mm;

        public ExampleStage(string name_) : base("Stage", name_)
        { }

        public override bool Available => true;

        public Rsp Move(bool isAbs, DistanceNum val)
        {
            // Absolute moves replace the position and relative moves add to it, so Main's sequence
            // of 1.5 mm, then +250 µm, then -0.5 mm leaves the stage at 1.25 mm.
            pos = isAbs ? val : pos + val;
            return Rsp.Success();
        }

        public Rsp<DistanceNum> GetPos() => RspT.Success(pos);
    }

    [ModelMark("Example")]
    public class Program
    {
        public static void Main()
        {
            ModelIDCard.InitializeCard();
            bool finished = false;
            var broadcaster = InformationFactory.CreateBroadcaster(allowDebug: true, refuseOperationInfo: false);
            broadcaster.EvtLogHandler += item =>
            {
                Console.WriteLine(item);
                // Reassigned on every item, so it holds true only while the latest item is the
                // closing message Main logs last.
                finished = item.Message == "示例结束";
            };

            var collector = InformationFactory.CreateThisModelCollector();
            var stage = new ExampleStage("X");
            // The operation is opened before the moves and finished right after them.
            var operation = InformationFactory.CreateThisModelDebugCollector().Operate("移动 " + stage.DeviceUniName);
            Move(collector, stage, true, 1.5m * NUnit.Mm);
            Move(collector, stage, false, 250 * NUnit.Um);
            Move(collector, stage, false, -0.5m * NUnit.Mm);
            operation.Finish();
            collector.Info("示例结束");

            //信息由中枢在后台投送,等到最后一条到达后再关闭中枢
            SpinWait.SpinUntil(() => { broadcaster.ReleaseLogQueue(); return finished; }, 10000);
            // Reached once the closing message has been delivered or the 10-second spin times out,
            // whichever comes first.
            InformationCenter.ShutDown();
        }

        private static void Move(InformationCollector collector, ExampleStage stage, bool isAbs, DistanceNum val)
        {
            Rsp res = stage.Move(isAbs, val);
            // Logs the move amount in the unit it was given, followed by the resulting position
            // converted to millimetres.
            collector.Info((isAbs ? "绝对移动 " : "相对移动 ") + val.val + val.unit + ": " + res + ", 位置 " + stage.GetPos().Val.GetMm() + " mm");
        }
    }
}
