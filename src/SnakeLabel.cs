/*
 * A grid cell that shows the snake image only while it holds a nonzero index.
 */
using System.Windows.Forms;

namespace 贪食蛇
{
    /// <summary>
    /// 游戏界面上的一个格子
    /// </summary>
    internal class SnakeLabel : Label
    {
        /// <summary>
        /// Starts at 0, matching the hidden state the constructor sets.
        /// </summary>
        private int index;

        public SnakeLabel()
        {
            Image = Properties.Resources.snake;
            Visible = false;
        }

        /// <summary>
        /// 格子的序号:0是空白,1是蛇头,往后一直数到蛇尾
        /// 蛇身上的格子显示,空出来的格子隐藏
        /// </summary>
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                Visible = value != 0;
            }
        }
    }
}
