/*
 * Provides result values that carry a success flag, a message and an optional exception instead of
 * throwing. The non-generic Rsp and the generic Rsp<T> follow the same pattern. Their private
 * constructors replace a null message with an empty string, and the static factories all go
 * through those constructors. Check and MainException turn a failed result back into a thrown
 * Exception, and Rsp<T>.Val runs Check, so reading the value of a failed result throws. RspT only
 * forwards to Rsp<T>, so callers can let the compiler infer the type argument.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace FoundationStone
{
    /// <summary>
    /// 这是一个结果类型，用于表示常规操作的结果
    /// </summary>
    public struct Rsp
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        public bool Suc
        {
            get => suc;
            set => suc = value;
        }
        private bool suc;

        /// <summary>
        ///错误信息
        /// </summary>
        public string Info
        {
            get => info;
            set => info = value;
        }
        private string info;

        /// <summary>
        /// 如果出现过异常,这里存储异常信息
        /// </summary>
        public Exception InnerExc
        {
            get => innerExc;
            set => innerExc = value;
        }
        private Exception innerExc;

        /// <summary>
        /// 如果本结果类型标识的结果为失败,返回主要异常类型.
        /// 前提条件是:必须已给出了假设不成立的说明字符串而且有异常发生，或者都没有发生.
        /// 符合这一规则时，函数有以下表现：
        /// 如果结果成功，将返回null
        /// 如果失败信息字串非空，表示有自定义失败消息,这种消息的优先级是高的
        /// 所以，如果有自定义消息，函数将返回包含自定义消息的异常实例（如果有内部异常则包含）
        /// 如果自定义消息为空，但是内部异常不为空，则返回的异常实例就只包含内部异常信息
        /// </summary>
        public Exception MainException
        {
            get
            {
                // A successful result gives null. Otherwise the message becomes the exception text
                // and any stored exception is attached as InnerException. For example,
                // Failure("timeout", ioEx) yields Exception("timeout") whose InnerException is
                // ioEx, and Failure(ioEx) yields an exception with an empty message wrapping ioEx.
                if (suc)
                    return null;
                if (innerExc == null)
                    return new Exception(info);
                return new Exception(info, innerExc);
            }
        }

        /// <summary>
        /// Success() returns this shared value. Because Rsp is a struct, each caller gets a copy,
        /// so setting Suc or Info on that copy leaves the shared value unchanged.
        /// </summary>
        static readonly Rsp SuccessRsp = new Rsp(true, null, null);

        /// <summary>
        /// 构造一个指定字段的 Rsp
        /// </summary>
        /// <param name="t_suc">是否成功</param>
        /// <param name="t_info">解释信息</param>
        /// <param name="t_exc">附带一个异常类型的信息</param>
        private Rsp(bool t_suc, string t_info, Exception t_exc)
        {
            suc = t_suc;
            info = t_info;
            // The null check runs only on this constructor path. A default(Rsp) skips the
            // constructor and keeps a null info, a false suc and a null innerExc.
            if (info == null)
                info = String.Empty;
            innerExc = t_exc;
        }

        /// <summary>
        /// 快速构造一个对象
        /// </summary>
        /// <param name="isSuc">是否成功</param>
        /// <param name="errResp">如果操作失败.给出失败的理由可以帮助开发者快速了解到发生了什么</param>
        /// <param name="ex">如果操作失败，并且引起失败的原因是异常，这儿可以给出传入异常</param>
        public static Rsp New(bool isSuc, string errResp, Exception ex = null)
        {
            return new Rsp(isSuc, errResp, ex);
        }

        /// <summary>
        /// 返回一个成功类型的结果
        /// </summary>
        public static Rsp Success() => SuccessRsp;

        /// <summary>
        /// 构造一个失败的结果 
        /// </summary>
        /// <param name="situation">失败情况描述</param>
        /// <param name="exc">可能引发操作失败的异常</param>
        public static Rsp Failure(string situation, Exception exc = null)
        {
            return new Rsp(false, situation, exc);
        }

        /// <summary>
        ///  构造一个失败的结果 
        /// </summary>
        /// <param name="exc">引发失败的异常</param>
        public static Rsp Failure(Exception exc)
        {
            return new Rsp(false, null, exc);
        }

        /// <summary>
        /// 确认当前结果是否为成功。如果不成功，抛出自身的 MainException 异常
        /// </summary>
        /// <returns>返回确认过的对象实例本身</returns>
        /// <exception cref="Exception">如果结果不成功</exception>
        public Rsp Check()
        {
            // Returning this gives the caller a copy, so a call such as device.Abort().Check() can
            // be chained or assigned.
            if (suc)
                return this;
            else
                throw MainException;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A success returns fixed text no matter what Info holds. A failure joins the message
            // and the inner exception's message with "->", so Failure("timeout", ex) with
            // ex.Message "x" gives "timeout->x".
            if (Suc)
                return "成功";
            else
            {
                var str = info;
                if (innerExc != null)
                    str += "->" + innerExc.Message;
                return str;
            }
        }
    }

    /// <summary>
    ///     这个结果类型和Rsp结果类型相似，用于表达泛型含义的结果类型
    /// </summary>
    public struct Rsp<T>
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        public bool Suc
        {
            get => suc;
            set => suc = value;
        }
        private bool suc;

        /// <summary>
        /// 泛型场景下所返回的值
        /// </summary>
        public T Val { get => Check().val; set => val = value; }
        /// <summary>
        /// This field is read only through Val, whose getter calls Check first. On a failed result,
        /// reading Val throws MainException rather than returning the stored default(T).
        /// </summary>
        private T val;

        /// <summary>
        ///可选的错误信息
        /// </summary>
        public string Info
        {
            get => info;
            set => info = value;
        }
        private string info;

        /// <summary>
        /// 操作中可能发生的异常
        /// </summary>
        public Exception InnerExc
        {
            get => innerExc;
            set => innerExc = value;
        }
        private Exception innerExc;

        /// <summary>
        /// 如果本结果类型标识的结果为失败,返回主要异常类型.
        /// 前提条件是:必须已给出了假设不成立的说明字符串而且有异常发生，或者都没有发生.
        /// 符合这一规则时，函数有以下表现：
        /// 如果结果成功，将返回null
        /// 如果失败信息字串非空，表示有自定义失败消息,这种消息的优先级是高的
        /// 所以，如果有自定义消息，函数将返回包含自定义消息的异常实例（如果有内部异常则包含）
        /// 如果自定义消息为空，但是内部异常不为空，则返回的异常实例就只包含内部异常信息
        /// </summary>
        public Exception MainException
        {
            get
            {
                if (suc)
                    return null;
                if (innerExc == null)
                    return new Exception(info);
                return new Exception(info, innerExc);
            }
        }

        private  Rsp(bool t_suc, T t_val, string t_info, Exception t_exc)
        {
            suc = t_suc;
            val = t_val;
            info = t_info;
            if (info == null)
                info = String.Empty;
            innerExc = t_exc;
        }

        /// <summary>
        /// 快速构造一个对象
        /// </summary>
        /// <param name="isSuc">是否成功</param>
        /// <param name="val">操作成功后，返回的值</param>
        /// <param name="errResp">如果操作失败.给出失败的理由可以帮助开发者快速了解到发生了什么</param>
        /// <param name="ex">如果操作失败，并且引起失败的原因是异常，这儿可以给出传入异常</param>
        public static Rsp<T> New(bool isSuc,T val, string errResp, Exception ex = null)
        {
            return new Rsp<T>(isSuc,val, errResp, ex);
        }

        /// <summary>
        /// 直接构造一个成功的结果
        /// </summary>
        /// <param name="res">操作成功返回的值</param>
        public static Rsp<T> Success(T res)
        {
            // The null message becomes an empty string in the constructor, so Info on a success
            // built here is empty, not null.
            return new Rsp<T>(true, res, null, null);
        }

        /// <summary>
        /// 构造一个失败的结果
        /// </summary>
        /// <param name="situation">失败情况描述</param>
        /// <param name="exc">可能引发操作失败的异常</param>
        public static Rsp<T> Failure(string situation, Exception exc = null)
        {
            // The value slot gets default(T), which Val never exposes because Check throws first.
            return new Rsp<T>(false, default, situation, exc);
        }

        /// <summary>
        /// 构造一个失败的结果 
        /// </summary>
        /// <param name="exc">引发失败的异常</param>
        public static Rsp<T> Failure(Exception exc)
        {
            return new Rsp<T>(false, default, null, exc);
        }

        /// <summary>
        /// 确认当前结果是否为成功。如果不成功，抛出自身的 MainException 异常
        /// </summary>
        /// <exception cref="Exception">结果类型自身的InnerExc属性或者Info属性的信息</exception>
        public Rsp<T> Check()
        {
            if (suc)
                return this;
            else
                throw MainException;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // This override does not look at suc. A success built by Success(res) therefore
            // returns an empty string, and the returned text never includes the value.
            var str = info;
            if (innerExc != null)
                str += "->" + innerExc.Message;
            return str;
        }
    }

    /// <summary>
    /// These generic methods let the compiler infer T from the value, so RspT.Success(5) yields
    /// Rsp&lt;int&gt;. The Failure overloads take no T argument, so the type must still be written,
    /// as in RspT.Failure&lt;int&gt;("busy").
    /// </summary>
    public static class RspT
    {
        public static Rsp<ResT> New<ResT>(bool isSuc,ResT val, string errResp, Exception ex = null)
        {
            return Rsp<ResT>.New(isSuc,val, errResp, ex);
        }

        public static Rsp<ResT> Success<ResT>(ResT res) => Rsp<ResT>.Success(res);

        public static Rsp<ResT> Failure<ResT>(string situation, Exception exc = null) => Rsp<ResT>.Failure(situation, exc);

        public static Rsp<ResT> Failure<ResT>(Exception exc) => Rsp<ResT>.Failure(exc);
    }

}
