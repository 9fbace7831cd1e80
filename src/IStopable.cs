namespace FoundationStone
{
    /// <summary>
    /// 表示一个对象能布告进行中的工作需要停下来
    /// </summary>
    public interface IStopable
    {
        /// <summary>
        /// 让对象停止它正在做的工作
        /// </summary>
        void Stop();
    }
    /// <summary>
    /// 表示一个对象能等待工作停止
    /// </summary>
    public interface IStopWaitable : IStopable
    {
        /// <summary>
        /// 等待停止，如果当前状态没有工作，立即返回
        /// </summary>
        void WaitStop();
    }
 
}
