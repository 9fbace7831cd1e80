/*
 * Builds collectors and broadcasters bound to module cards. Collectors come in three kinds:
 * normal, Fake (trace output only) and Debug (operation logging at DEBUG level). Broadcasters get
 * a private filter object that keeps only one module's items when a card is given, blocks DEBUG
 * items unless allowed, and blocks DEBUG operation records when asked; the by-name and this-module
 * variants differ only in how the card is found. DebugInformationCollector, in the same file,
 * sends every item at DEBUG level and tags operation steps with the sub-level "OP", which that
 * filter recognizes.
 */
using System;
using FoundationStone.ModelManagement;

namespace FoundationStone.Information
{
    /// <summary>
    /// 信息工厂
    /// </summary>
    /// <remarks>用于生成信息收集器</remarks>
    public static class InformationFactory
    {
        #region 创建收集器

        /// <summary>
        /// 创建信息收集器
        /// </summary>
        /// <param name="modelName">关联模块名</param>
        /// <returns></returns>
        public static InformationCollector CreateCollector(string modelName)
        {
            // Lookup by name only finds cards of assemblies already scanned by InitializeCard, and
            // throws KeyNotFoundException otherwise.
            return new InformationCollector(ModelIDCard.GetCardWithName(modelName));
        }

        /// <summary>
        /// 创建这个模块的信息收集器
        /// </summary>
        /// <returns></returns>
        public static InformationCollector CreateThisModelCollector()
        {
            // Depth 1 skips this factory method, so the card belongs to the module of the class
            // that called it; that class must carry ModelMarkAttribute, and its assembly is
            // scanned on the way.
            return new InformationCollector(ModelIDCard.GetThisClassCard(1));
        }

        /// <summary>
        /// 创建假信息收集器
        /// </summary>
        /// <returns></returns>
        public static FakeInformationCollector CreateFakeCollector()
        {
            return new FakeInformationCollector();
        }

        /// <summary>
        /// 创建调试信息收集器
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public static DebugInformationCollector CreateDebugCollector(string modelName)
        {
            return new DebugInformationCollector(ModelIDCard.GetCardWithName(modelName));
        }

        /// <summary>
        /// 创建调试信息收集器
        /// </summary>
        /// <returns></returns>
        public static DebugInformationCollector CreateThisModelDebugCollector()
        {
            return new DebugInformationCollector(ModelIDCard.GetThisClassCard(1));
        }

        #endregion

        #region 信息广播器的创建

        /// <summary>
        /// 过滤条目的内存类
        /// </summary>
        private class FliterObj
        {
            /// <summary>
            /// 目标模块
            /// </summary>
            ModelManagement.ModelIDCard card;

            /// <summary>
            /// 是否允许Debug信息
            /// </summary>
            public bool allowDebug;

            /// <summary>
            /// 拒绝操作信息
            /// </summary>
            public bool refuseOperationInfo;

            /// <param name="modelCard">目标模块名片</param>
            public FliterObj(ModelManagement.ModelIDCard modelCard = null)
            {
                // A null card turns off the module check, letting items of every module through.
                this.card = modelCard;
                allowDebug = false;
                refuseOperationInfo = true;
            }

            public bool Filter(InfoItem info)
            {
                // Modules are compared by UID, not by name or reference.
                if (card != null && info.Model.UID != card.UID) { return false; }

                // Items above DEBUG always pass once the module matches. With allowDebug and
                // refuseOperationInfo both true, a DEBUG item with sub-level "OP" is dropped while
                // a plain DEBUG Log item passes; with allowDebug false, refuseOperationInfo has no
                // effect.
                bool isDebug = info.Level == InfoItemLevel.DEBUG;
                bool isOperationInfo = info.SubLevel == DebugInformationCollector.OPERATION;

                //是调试而不允许调试信息通过
                if (isDebug && !allowDebug) { return false; }

                //是调试信息,是操作而拒绝操作信息
                if (isDebug && isOperationInfo && refuseOperationInfo) { return false; }

                return true;
            }
        }

        /// <summary>
        /// 创建广播器
        /// </summary>
        /// <param name="card"></param>
        /// <param name="allowDebug"></param>
        /// <param name="refuseOperationInfo"></param>
        /// <param name="autoCallBack"></param>
        /// <returns></returns>
        static InformationBroadcaster _CreateBroadcaster(ModelManagement.ModelIDCard card, bool allowDebug, bool refuseOperationInfo, bool autoCallBack)
        {
            FliterObj f = new FliterObj(card);
            f.allowDebug = allowDebug;
            f.refuseOperationInfo = refuseOperationInfo;

            // The broadcaster keeps the bound Filter delegate, which keeps this filter object
            // alive; no other reference to it exists, so its settings cannot change afterwards.
            return new InformationBroadcaster(f.Filter, autoCallBack);
        }

        /// <summary>
        /// 创建广播器
        /// </summary>
        /// <param name="allowDebug">是否允许Debug信息通过</param>
        /// <param name="refuseOperationInfo">不允许操作信息通过</param>
        /// <param name="autoCallBack">是否启用自动回调（阻塞代理模式）</param>
        /// <returns></returns>
        public static InformationBroadcaster CreateBroadcaster(bool allowDebug = false, bool refuseOperationInfo = true, bool autoCallBack = false)
        {
            // With no card, the broadcaster hears every module.
            return _CreateBroadcaster(null, allowDebug, refuseOperationInfo, autoCallBack);
        }

        /// <summary>
        /// 创建广播器
        /// </summary>
        /// <param name="modelName">模块名</param>
        /// <param name="allowDebug"></param>
        /// <param name="refuseOperationInfo"></param>
        /// <param name="autoCallBack"></param>
        /// <returns></returns>
        public static InformationBroadcaster CreateBroadcaster(string modelName, bool allowDebug = false, bool refuseOperationInfo = true, bool autoCallBack = false)
        {
            ModelManagement.ModelIDCard card = ModelManagement.ModelIDCard.GetCardWithName(modelName);
            return _CreateBroadcaster(card, allowDebug, refuseOperationInfo, autoCallBack);
        }

        /// <summary>
        /// 创建这个模块的广播器
        /// </summary>
        /// <param name="allowDebug"></param>
        /// <param name="refuseOperationInfo"></param>
        /// <param name="autoCallBack"></param>
        /// <returns></returns>
        public static InformationBroadcaster CreateThisModelBroadcaster(bool allowDebug = false, bool refuseOperationInfo = true, bool autoCallBack = false)
        {
            // Same depth rule as CreateThisModelCollector: the card is that of the class calling
            // this method.
            ModelManagement.ModelIDCard card = ModelManagement.ModelIDCard.GetThisClassCard(1);
            return _CreateBroadcaster(card, allowDebug, refuseOperationInfo, autoCallBack);
        }

        #endregion
    }

    /// <summary>
    /// Debug-only collector for tracing user operations: Operate and its button and process
    /// variants announce a step and return an OperationHead, whose Log, Result, Finish and Failed
    /// send follow-up items under the same operation text and return the head for chaining.
    /// </summary>
    public class DebugInformationCollector
    {
        const int DEBUGLevel = InfoItemLevel.DEBUG;
        public const string OPERATION = "OP";

        /// <summary>
        /// 信息中枢
        /// </summary>
        private readonly InformationCenter Host;

        /// <summary>
        /// 手持模块的名片
        /// </summary>
        private ModelManagement.ModelIDCard model;

        public DebugInformationCollector(ModelManagement.ModelIDCard model_)
        {
            this.Host = InformationCenter.Instance;
            this.model = model_;
        }

        public void Log(string message)
        {
            // Plain debug text with an empty sub-level, so a broadcaster that refuses operation
            // records still passes it when debug is allowed.
            Host.SendItem(new InfoItem(model, DEBUGLevel, message, null));
        }


        private OperationHead Operate(string operationName, string operationType, bool isFinish = false)
        {
            // Operate("Save") sends "执行 Save(操作) ..."; with isFinish true the suffix is " ,完成"
            // instead, for a step reported only once it is done.
            string operationHead = string.Format("{0}({1})", operationName, operationType);
            string finish = isFinish ? " ,完成" : " ...";
            Host.SendItem(new InfoItem(model, DEBUGLevel, OPERATION, "执行 " + operationHead + finish, null));
            return new OperationHead(this, operationHead);
        }

        public OperationHead Operate(string operationName, bool isFinish = false)
        {
            return Operate(operationName, "操作", isFinish);
        }

        public OperationHead OperateButton(string buttonName, bool isFinish = false)
        {
            return Operate(buttonName, "按钮", isFinish);
        }

        /// <summary>
        /// Unlike the other two variants, the finish flag must be passed explicitly.
        /// </summary>
        public OperationHead OperateProcess(string processName, bool isFinish)
        {
            return Operate(processName, "流程", isFinish);
        }


        public void Result(string behavior, string resultDesc)
        {
            // Produces "<behavior> 的结果为:<resultDesc>"; OperationHead passes its "name(type)" text
            // as the behavior.
            Host.SendItem(new InfoItem(model, DEBUGLevel, OPERATION, behavior + " 的结果为:" + resultDesc, null));
        }

        public class OperationHead
        {
            public DebugInformationCollector Host;
            public string operationName;

            public OperationHead(DebugInformationCollector host, string operationName_)
            {
                this.Host = host;
                this.operationName = operationName_;
            }

            public OperationHead Log(string message)
            {
                // Delegates to the collector's Log, so this message carries neither the operation
                // tag nor the operation name.
                Host.Log(message);
                return this;
            }

            public OperationHead Result(string resultDesc)
            {
                Host.Result(operationName, resultDesc);
                return this;
            }

            public OperationHead Finish(string message = "")
            {
                // A null or empty message adds nothing; "disk full" becomes "相关信息:disk full",
                // appended after "已完成。".
                if (!string.IsNullOrEmpty(message))
                { message = "相关信息:" + message; }

                Host.Host.SendItem(new InfoItem(Host.model, DEBUGLevel, OPERATION, operationName + " 已完成。" + message, null));
                return this;
            }

            public OperationHead Failed(Exception exception = null)
            {
                // The exception, if any, travels with the item and is printed when the item is
                // formatted.
                Host.Host.SendItem(new InfoItem(Host.model, DEBUGLevel, OPERATION, operationName + " 遇到问题而失败", exception));
                return this;
            }
        }
    }
}
