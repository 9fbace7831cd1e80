namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 查询当前距离位置的接口
    /// </summary>
    public interface IAskPos
    {
        /// <summary>
        /// 获取当前位置指示
        /// </summary>
        /// <returns>执行情况，包含指示值</returns>
        Rsp<DistanceNum> GetPos();
    }
}
