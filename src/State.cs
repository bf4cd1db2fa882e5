/*
 * Holds the game's status flags and the four movement directions; SnakeIO sets IsShowAgain after
 * loading targets.
 */
namespace 贪食蛇
{
    class State
    {
        private bool isRun = false;
        private bool isHandle = false;

        //游戏是否运行
        public bool IsRun
        {
            get { return isRun; }
            set { isRun = value; }
        }
        //检查吃靶事件是否在执行
        public bool IsHandle
        {
            get { return isHandle; }
            set { isHandle = value; }
        }
        //游戏是否结束
        public bool IsGameOver { get; set; }
        //游戏显示靶子再次出现
        public bool IsShowAgain { get; set; }
    }

    /// <summary>
    /// Save files store these names as text, so renaming a member makes older files fail to load.
    /// </summary>
    enum Direction
    {
        Up, Down, Left, Right
    }
}
