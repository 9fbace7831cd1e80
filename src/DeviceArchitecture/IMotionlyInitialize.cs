namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 回原点被动设备
    /// </summary>
    public interface IMotionlyInitialize
    {
        /// <summary>
        /// 回到初始化位置
        /// </summary>
        Rsp MotionlyInitialize();
    }
}
