/*
 * Abstract base for devices, holding a type and a name fixed at construction and leaving
 * availability to subclasses; IsAvailable forwards to the abstract Available property.
 */
using FoundationStone.Information;

namespace FoundationStone.DeviceArchitecture
{
    public abstract class Device : IAskAvailable
    {
        /// <summary>
        /// 设备的类型
        /// </summary>
        public readonly string DeviceType;

        /// <summary>
        /// 设备的名称
        /// </summary>
        public readonly string DeviceName;

        /// <summary>
        /// 设备的通用名称
        /// </summary>
        public string DeviceUniName
        {
            get
            {
                // Type "Camera" with name "Left" gives "Camera.Left".
                return DeviceType + "." + DeviceName;
            }
        }

        public abstract bool Available
        {
            get;
        }

        public bool IsAvailable()
        {
            return Available;
        }

        public Device(string deviceType, string uniName)
        {
            DeviceType = deviceType;
            DeviceName = uniName;
        }
    }
}
