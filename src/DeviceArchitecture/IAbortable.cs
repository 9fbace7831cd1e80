namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 可终止指定的行为
    /// </summary>
    /// <remarks>本接口期望能终止设备内正在执行的行为，&lt;br/&gt;
    /// 如果没有行为正在被执行，抛出异常，&lt;br/&gt;
    /// 如果行为存在，执行的过程是强制性的，&lt;br/&gt;
    /// 可能无法保证底层工作硬件设备处于一个正确的正常状态。&lt;br/&gt;
    /// 指派该行为的位置可能需要重新初始化并重试.</remarks>
    public interface IAbortable
    {
        /// <summary>
        /// 终止一段执行行为
        /// </summary>
        /// <returns>失败则返回原因</returns>
        Rsp Abort();
    }
}
