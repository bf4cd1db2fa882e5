using System.Drawing;

namespace 贪食蛇.Properties
{
    /// <summary>
    /// 游戏用到的图片
    /// 原图缺失: snake.png 和 target.png 是单色方块的占位图,作为嵌入资源编译进程序
    /// </summary>
    internal static class Resources
    {
        internal static readonly Bitmap snake = new Bitmap(typeof(Resources), "snake.png");

        internal static readonly Bitmap target = new Bitmap(typeof(Resources), "target.png");
    }
}
