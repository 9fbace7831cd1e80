using System.Drawing;

namespace FoundationStone
{
	/// <summary>
	/// 图像输出设备，能够反馈一个图像的值
	/// </summary>
	public interface IBmpSource
	{
	    /// <summary>
	    /// Returns one image with no ID, so unlike IOrderedBmpSource a caller cannot tell a new
	    /// image from a repeat.
	    /// </summary>
	    Rsp<Bitmap> GetBmp();
	}

	/// <summary>
	/// 有序的图像输出设备，与IBmpSource不同的是，本设备的每次输出一定有一个唯一ID,ID会随着每次调用单调上升.
	/// </summary>
	public interface IOrderedBmpSource
	{
	    /// <summary>
	    /// 获得一个比 LastID 新的图像内容,输出图像时，输出的ID 一定大于 LastID,本函数需避免如下情况:
	    /// 1 当LastID出现错误，即LastID与获取Img时候的ID<LastID时候，返回错误
	    /// 2 输出图像必须被缓存，如果老的图像被新的取代图像取代，需要返回错误
	    /// 3 出错，返回错误
	    /// </summary>
	    Rsp GetOrderedBmp(int lastID, out Bitmap img, out int imgID);

	    /// <summary>
	    /// 等待一个新的图像内容准备完成
	    /// </summary>
	    void WaitNext();
	}
}
