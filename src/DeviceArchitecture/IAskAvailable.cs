namespace FoundationStone.DeviceArchitecture
{
    /// <summary>
    /// 询问可用性
    /// </summary>
    public interface IAskAvailable
    {
        /// <summary>
        /// 判断资源此刻是否可用
        /// </summary>
        /// <returns>返回当前资源是否可用.如果可用，true,如果不可用，false</returns>
        bool IsAvailable();
    }
}
