namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 正则存储一个量运动的上一个要去得到的目标位置。
    /// 设备支持的具体功能
    /// <list type="[定位运动]">
    /// <item>缓存当前的一个位置指示</item>
    /// </list>
    /// <list type="[多轴运动]">
    /// <item>缓存当前的一个位置指示</item>
    /// </list>
    /// </summary>
    public interface IAskBufPos
    {
        /// <summary>
        /// 得到缓存的一个位置指示
        /// </summary>
        /// <returns>是否成功</returns>
        bool GetBufPos(out DistanceNum pos);
    }
}
