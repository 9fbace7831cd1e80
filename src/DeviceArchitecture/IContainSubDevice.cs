namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 设备层级探索
    /// </summary>
    public interface IContainSubDevice
    {
        /// <summary>
        /// 获取从属设备
        /// </summary>
        SubDevice[] GetSubDevices();
    }
}
