using System;

#nullable enable

namespace FoundationStone
{
    /// <summary>
    /// 距离数字，通过内置单位实现距离带有单位的特出数值，实际代表一个长度的值.
    /// </summary>
    public readonly struct DistanceNum
    {

        /// <summary>
        /// 值
        /// </summary>
        public readonly decimal val;

        /// <summary>
        /// 代表一个长度的单位
        /// </summary>
        public readonly Unit unit;

        /// <summary>
        /// 构造数值
        /// </summary>
        /// <param name="val_">初始值</param>
        /// <param name="unit_">初始值对应的单位</param>
        public DistanceNum
        (
            decimal val_, Unit unit_
        )
        {
            // Both fields are stored as given; default(DistanceNum) is 0 with Unit.NoUnit, since
            // NoUnit is the enum's zero.
            this.val = val_;
            this.unit = unit_;
        }

        /// <summary>
        /// 数值所在单位
        /// </summary>
        public enum Unit
        {
            /// <summary>
            /// 表示数值本身不带有具体单位
            /// </summary>
            NoUnit = 0,
            /// <summary>
            /// 10的负12次方
            /// </summary>
            pm = 2,
            /// <summary>
            /// 10的负9次方
            /// </summary>
            nm,
            /// <summary>
            /// 10的负6次方
            /// </summary>
            um,
            /// <summary>
            /// 10的负3次方
            /// </summary>
            mm,
            /// <summary>
            /// 10的0次方(1)
            /// </summary>
            m,
        }

        /// <summary>
        /// 是否是一个带有单位的值
        /// </summary>
        public bool IsUnitVar => unit != Unit.NoUnit;

        /// <summary>
        /// 获得数值换算到指定单位下的值
        /// </summary>
        /// <param name="askUnit">询问单位</param>
        /// <returns>换算后的数值</returns>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型1)</exception>
        public decimal GetValInUnit(Unit askUnit)
        {
            // Matching units return val untouched, which is the only way to read a no-unit value;
            // any other pairing with NoUnit throws.
            if (askUnit == unit)
                return val;
            else if (unit == Unit.NoUnit || askUnit == Unit.NoUnit)
                throw new InvalidOperationException("操作无效:无单位数据和有单位数据间无法直接互转");
            else
                return GetVal(askUnit);
        }

        /// <summary>
        /// 将数值换算到另一个测量单位下，返回的是标记为那个单位的等值数值
        /// </summary>
        /// <param name="nUnit">新的测量单位</param>
        /// <returns>新的等值数值</returns>
        public DistanceNum ToOtherUnit(Unit nUnit) => new DistanceNum(GetValInUnit(nUnit), nUnit);

        /// <summary>
        /// Converts by enum distance. This relies on pm through m being consecutive values 2 to 6,
        /// each step a factor of 1000; renumbering or inserting a member changes every conversion.
        /// </summary>
        decimal GetVal(Unit askUnit)
        {
            // Callers such as GetPm never pass NoUnit as askUnit, so only this value's own unit
            // needs checking here.
            if (unit == Unit.NoUnit)
                throw new InvalidOperationException("操作无效:本数据无单位");

            // Positive when converting to a finer unit. Example: mm (5) to um (4) gives 1, so 2 mm
            // becomes 2 × 1000 = 2000 um; mm to m gives -1, so 2 mm becomes 0.002 m.
            int delt = (int)unit - (int)askUnit;
            // Math.Pow works in double and the result is cast to decimal. The widest span is pm to
            // m, four steps, so scale stays between 10^-12 and 10^12.
            double scale = Math.Pow(1000, delt);
            return (decimal)scale * val;
        }

        /// <summary>
        /// 取得当前数值以皮米为单位下的等效值
        /// </summary>
        /// <exception cref="InvalidOperationException">数值不带有长度单位</exception>
        public decimal GetPm() => GetVal(Unit.pm);

        /// <summary>
        /// 取得当前数值以纳米为单位下的等效值
        /// </summary>
        /// <exception cref="InvalidOperationException">数值不带有长度单位</exception>
        public decimal GetNm() => GetVal(Unit.nm);

        /// <summary>
        /// 取得当前数值以微米为单位下的等效值
        /// </summary>
        /// <exception cref="InvalidOperationException">数值不带有长度单位</exception>
        public decimal GetUm() => GetVal(Unit.um);

        /// <summary>
        /// 取得当前数值以毫米为单位下的等效值
        /// </summary>
        /// <exception cref="InvalidOperationException">数值不带有长度单位</exception>
        public decimal GetMm() => GetVal(Unit.mm);

        /// <summary>
        /// 取得当前数值以米为单位下的等效值
        /// </summary>
        /// <exception cref="InvalidOperationException">数值不带有长度单位</exception>
        public decimal GetMeter() => GetVal(Unit.m);

        #region 重载运算符
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(int lval, DistanceNum rval) => new DistanceNum(lval * rval.val, rval.unit);
        
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(float lval, DistanceNum rval) => new DistanceNum((decimal)lval * rval.val, rval.unit);
        
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(double lval, DistanceNum rval) => new DistanceNum((decimal)lval * rval.val, rval.unit);
        
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(decimal lval, DistanceNum rval) => new DistanceNum(lval * rval.val, rval.unit);
        
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(DistanceNum lval, int rval) => (rval * lval);

        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(DistanceNum lval, float rval) => (rval * lval);
        
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(DistanceNum lval, double rval) => (rval * lval);
        
        /// <summary>
        /// 数值相乘
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相乘后的积</returns>
        public static DistanceNum operator *(DistanceNum lval, decimal rval) => (rval * lval);
        
        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(int lval, DistanceNum rval) => new DistanceNum(lval / rval.val, rval.unit);

        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(float lval, DistanceNum rval) => new DistanceNum((decimal)lval / rval.val, rval.unit);
        
        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(double lval, DistanceNum rval) => new DistanceNum((decimal)lval / rval.val, rval.unit);
        
        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(decimal lval, DistanceNum rval) => new DistanceNum(lval / rval.val, rval.unit);

        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(DistanceNum lval, int rval) => new DistanceNum(lval.val / rval, lval.unit);
        
        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(DistanceNum lval, float rval) => new DistanceNum(lval.val / (decimal)rval, lval.unit);
        
        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(DistanceNum lval, double rval) => new DistanceNum(lval.val / (decimal)rval, lval.unit);
        
        /// <summary>
        /// 数值相除
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <returns>相除后的商</returns>
        public static DistanceNum operator /(DistanceNum lval, decimal rval) => new DistanceNum(lval.val / rval, lval.unit);
       
        /// <summary>
        /// 数值相加.
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2：没有单位的数据不可直接与带有单位的数据进行加和)</exception>
        /// <returns>相加的和</returns>
        public static DistanceNum operator +(DistanceNum lval, DistanceNum rval)
        {
            // A no-unit number and a length never combine; two no-unit numbers add as plain
            // values.
            if (lval.IsUnitVar != rval.IsUnitVar)
                throw new InvalidOperationException("无单位数与有单位数无法直接相加");
            else
            {
                // Both sides lack a unit, so val is added directly and the result stays NoUnit.
                if (lval.IsUnitVar == false)
                    return new DistanceNum(lval.val + rval.val, lval.unit);
                else
                {
                    // The smaller enum value is the finer unit, so the sum is expressed in it and
                    // coarse fractions are avoided: 1.5 mm + 250 um = 1500 + 250 = 1750 um.
                    var unit = lval.unit < rval.unit ? lval.unit : rval.unit;
                    // Subtraction also comes through here as lval + (-rval), so a difference lands
                    // in the finer unit too: 1 mm - 250 um = 750 um.
                    return new DistanceNum(lval.GetVal(unit) + rval.GetVal(unit), unit);
                }
            }
        }

        /// <summary>
        /// 数值取负
        /// </summary>
        /// <param name="lval">目标数值</param>
        /// <returns>取反后的数</returns>
        public static DistanceNum operator -(DistanceNum lval) => new DistanceNum(-lval.val, lval.unit);

        /// <summary>
        /// 数值相减
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>相减的差</returns>
        public static DistanceNum operator -(DistanceNum lval, DistanceNum rval) => lval + (-rval);

        /// <summary>
        /// 数值相等比较
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>是否相等</returns>
        public static bool operator ==(DistanceNum lval, DistanceNum rval)
        {
            // Comparing a no-unit number with a length throws rather than returning false, so !=
            // and the ordering operators throw as well.
            if (lval.IsUnitVar != rval.IsUnitVar)
                throw new InvalidOperationException("无单位数与有单位数无法直接比较");
            // Both sides are converted to the finer unit before comparing, so 1000 um == 1 mm
            // holds. Two no-unit values pick NoUnit and compare val directly.
            var unit = lval.unit < rval.unit ? lval.unit : rval.unit;
            return lval.GetValInUnit(unit) == rval.GetValInUnit(unit);
        }

        /// <summary>
        /// 数值不等比较
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>是否不等</returns>
        public static bool operator !=(DistanceNum lval, DistanceNum rval) => !(lval == rval);

        /// <summary>
        /// 数值大小比较
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>左侧数值是否大于右侧数值</returns>
        public static bool operator >(DistanceNum lval, DistanceNum rval)
        {
            if (lval.IsUnitVar != rval.IsUnitVar)
                throw new InvalidOperationException("无单位数与有单位数无法直接比较");
            // Ordering converts to the finer unit the same way: 1 m is 1000 mm, which is greater
            // than 1 mm.
            var unit = lval.unit < rval.unit ? lval.unit : rval.unit;
            return lval.GetValInUnit(unit) > rval.GetValInUnit(unit);
        }

        /// <summary>
        /// 数值大小比较
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>左侧数值是否小于右侧数值</returns>
        public static bool operator <(DistanceNum lval, DistanceNum rval)
        {
            if (lval.IsUnitVar != rval.IsUnitVar)
                throw new InvalidOperationException("无单位数与有单位数无法直接比较");
            // Mirror of the greater-than check; >= and <= combine these with ==, so the unit check
            // can run twice.
            var unit = lval.unit < rval.unit ? lval.unit : rval.unit;
            return lval.GetValInUnit(unit) < rval.GetValInUnit(unit);
        }

        /// <summary>
        /// 数值大小比较
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>左侧数值是否大于等于右侧数值</returns>
        public static bool operator >=(DistanceNum lval, DistanceNum rval) => (lval > rval || lval == rval);
        
        /// <summary>
        /// 数值大小比较
        /// </summary>
        /// <param name="lval">左侧数值</param>
        /// <param name="rval">右侧数值</param>
        /// <exception cref="InvalidOperationException">当前环境下的单位不可直接与询问单位转换(类型2)</exception>
        /// <returns>左侧数值是否小于等于右侧数值</returns>
        public static bool operator <=(DistanceNum lval, DistanceNum rval) => (lval < rval || lval == rval);
        #endregion
    }

    /// <summary>
    /// Exercises the operator overloads when constructed.
    /// </summary>
    internal class SimpleTestClass
    {
        public SimpleTestClass()
        {
            FoundationStone.RspT.Success("");
            // default is a no-unit zero, so comparing two defaults takes the no-unit path and does
            // not throw.
            DistanceNum num = default;
            bool isGreaterOrEqual = num >= default(DistanceNum);
            // 5 * Um resolves to int * DistanceNum and then * 15 to DistanceNum * int, giving 75
            // um.
            DistanceNum product = 5 * NUnit.Um * 15;
        }
    }

    /// <summary>
    /// 常用的单位值
    /// </summary>
    public static class NUnit
    {
        /// <summary>
        /// 一个单位的皮米数值
        /// </summary>
        public static DistanceNum Pm = new DistanceNum(1, DistanceNum.Unit.pm);
        /// <summary>
        /// 一个单位的纳米数值
        /// </summary>
        public static DistanceNum Nm = new DistanceNum(1, DistanceNum.Unit.nm);
        /// <summary>
        /// 一个单位的微米数值
        /// </summary>
        public static DistanceNum Um = new DistanceNum(1, DistanceNum.Unit.um);
        /// <summary>
        /// 一个单位的毫米数值
        /// </summary>
        public static DistanceNum Mm = new DistanceNum(1, DistanceNum.Unit.mm);
        /// <summary>
        /// 一个单位的米数值
        /// </summary>
        public static DistanceNum M = new DistanceNum(1, DistanceNum.Unit.m);
    }
}
