namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 执行运动行为
    /// </summary>
    public interface IMotion
    {
        /// <summary>
        /// 电机移动
        /// </summary>
        /// <param name="isAbs">移动的相对性</param>
        /// <param name="val">移动的距离</param>
        Rsp Move(bool isAbs, DistanceNum val);
    }
}
