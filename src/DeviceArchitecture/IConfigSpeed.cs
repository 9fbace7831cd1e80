namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 定义一个对象能处理配置的速度
    /// </summary>
    public interface IConfigSpeed
    {
        /// <summary>
        /// 读取配置时的速度
        /// </summary>
        Rsp<DistanceNum> GetConfigurationSpeed();
        /// <summary>
        /// 设置配置时的速度
        /// </summary>
        Rsp SetConfigurationSpeed(DistanceNum speed);
    }
}
