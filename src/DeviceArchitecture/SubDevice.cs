/*
 * Device that also records a host device; no constructor sets Host, so it stays null until a
 * subclass assigns it.
 */
using FoundationStone.Information;

namespace FoundationStone.DeviceArchitecture
{
    public abstract class SubDevice : Device
    {
        public SubDevice(string deviceType, string uniName) : base(deviceType, uniName)
        { }

        /// <summary>
        /// 设备的母体
        /// </summary>
        public Device Host
        {
            get;
            protected set;
        }
    }
}
