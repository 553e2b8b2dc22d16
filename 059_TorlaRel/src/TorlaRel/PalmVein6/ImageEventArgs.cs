using System;

namespace TorlaRel.PalmVein6
{
    /// <summary>
    /// 原始图像事件参数
    /// </summary>
    public class ImageEventArgs : EventArgs
    {
        int _w, _h;
        /// <summary>
        /// The array is kept as given and shared with every handler. Width and Height describe how
        /// to read it.
        /// </summary>
        byte[] _img;

        /// <summary>
        /// 初始化
        /// </summary>
        public ImageEventArgs(int width, int height, byte[] img)
        {
            _w = width;
            _h = height;
            _img = img;
        }

        /// <summary>
        /// 获取宽度
        /// </summary>
        public int Width { get { return _w; } }

        /// <summary>
        /// 获取高度
        /// </summary>
        public int Height { get { return _h; } }

        /// <summary>
        /// 获取图像数据
        /// </summary>
        public byte[] Image { get { return _img; } }
    }
}
