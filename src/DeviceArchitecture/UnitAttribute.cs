/*
 * Method attributes that tag a result with a unit name; the distance variant derives that name
 * from a DistanceNum.Unit value and keeps the enum value alongside it.
 */
using System;

namespace FoundationStone.DeviceArchitecture
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class UnitAttribute : Attribute
    {
        /// <summary>
        /// 单位名称
        /// </summary>
        public readonly string UnitName;

        public UnitAttribute(string unitName)
        {
            UnitName = unitName;
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class DistanceUnitAttribute : UnitAttribute
    {
        /// <summary>
        /// 单位
        /// </summary>
        public readonly DistanceNum.Unit DistanceUnit;

        public DistanceUnitAttribute(DistanceNum.Unit distanceUnit) : base(GetUnitName(distanceUnit))
        {
            DistanceUnit = distanceUnit;
        }

        private static string GetUnitName(DistanceNum.Unit unit)
        {
            // NoUnit is named "unit"; every other value uses its enum member name, and
            // Enum.GetName gives null for a value with no member.
            if (unit == DistanceNum.Unit.NoUnit) { return "unit"; }
            return Enum.GetName(typeof(DistanceNum.Unit), unit);
        }
    }
}
