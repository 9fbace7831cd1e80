/*
 * Holds one value of type T with the time it was last set, and hands it out as a snapshot that is
 * valid only until ShelfTime has passed since that set. Set and Get lock the same object, so a
 * snapshot's value, set time and validity all come from one moment.
 */
using System;

namespace FoundationStone
{
    /// <summary>
    /// 缓冲管理,指定一个值,超过货架时间就会失效
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BufferManager<T>
    {
        private T value;

        /// <summary>
        /// Read on each Get without the lock, so a change applies to later snapshots, including
        /// those of a value already stored.
        /// </summary>
        public TimeSpan ShelfTime;

        public BufferManager() : this(TimeSpan.FromSeconds(1.5))
        { }

        public BufferManager(TimeSpan shelfTime_)
        {
            // MinValue stands for "never set"; Get then reports invalid, since MinValue plus the
            // shelf time is long past.
            this.LastSetTime = DateTime.MinValue;
            this.ShelfTime = shelfTime_;
        }

        public DateTime LastSetTime
        {
            get;
            protected set;
        }

        public void Set(T nVal)
        {
            lock (this)
            {
                value = nVal;
                LastSetTime = DateTime.Now;
            }
        }

        public BufferValueSnap<T> Get()
        {
            BufferValueSnap<T> res;
            lock (this)
            {
                // The comparison is strict: with a 1.5 s shelf, a value set at 10:00:00.0 is valid
                // at 10:00:01.4 and invalid from 10:00:01.5 on.
                res = new BufferValueSnap<T>(LastSetTime, value, DateTime.Now < LastSetTime + ShelfTime);
            }
            return res;
        }
    }

    public struct BufferValueSnap<T>
    {
        public readonly DateTime setTime;
        public readonly T value;
        public readonly bool isValid;

        public BufferValueSnap(DateTime setTime_, T value_, bool isValid_)
        {
            setTime = setTime_;
            value = value_;
            isValid = isValid_;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (!(obj is BufferValueSnap<T>)) { return false; }
            BufferValueSnap<T> objt = (BufferValueSnap<T>)obj;
            return setTime == objt.setTime && isValid == objt.isValid && object.Equals(value, objt.value);
        }
    }
}
