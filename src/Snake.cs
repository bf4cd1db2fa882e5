/*
 * Holds the snake's state on a Width by Height grid of labels and advances it one cell per ToNext
 * call. A label's Index is 0 when empty, otherwise the segment's place from the head (1) to the
 * tail (Length). Body lists the same points head first, and the judges in AutoShop read both.
 * ToNext may let AutoShop choose the heading, then shifts every index, pushes the old tail onto
 * previous, adds a new head and regrows the tail when the target is eaten. Targets are recorded in
 * order so InitTarget can replay them, and ToPrevious steps back one move.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace 贪食蛇
{
    /// <summary>
    /// 贪食蛇类
    /// (核心处理)
    /// 真正实现贪食蛇功能的类
    /// </summary>
    internal class Snake
    {
        #region Properties

        /// <summary>
        /// 之前的目标点
        /// 用于重放时显示
        /// </summary>
        public List<Point> targets = new List<Point>();

        /// <summary>
        /// 以前的蛇尾节点
        /// 用于重放时使用 	       
        /// 中间数据
        /// 不用保存
        /// </summary>
        public Stack<Point> previous = new Stack<Point>();

        /// <summary>
        /// 图标矩阵
        /// </summary>
        public List<List<SnakeLabel>> lbls;

        /// <summary>
        /// 宽度
        /// 由游戏类传入
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高度
        /// 由游戏类传入
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 蛇的长度
        /// </summary>
        public int Length
        {
            get
            {
                return Body.Count;
            }
        }

        /// <summary>
        /// 蛇的方向
        /// </summary>
        public Direction Direction { get; set; }

        /// <summary>
        /// 蛇的身体节点
        /// </summary>
        public List<Point> Body { get; set; }

        private Point target;

        /// <summary>
        /// 游戏的目标点
        /// </summary>
        public Point Target
        {
            get
            {
                return target;
            }

            set
            {
                // During replay the targets come from this list, so they are not recorded twice.
                if (!gameState.IsShowAgain)
                {
                    targets.Add(value);
                }
                target = value;
                // Only the image and visibility change. The target cell's Index stays 0, so fills
                // count it as free and IsNotGo lets the head enter it.
                lbls[value.X][value.Y].Visible = true;
                lbls[value.X][value.Y].Image = Properties.Resources.target;                
            }
        }

        private State gameState = new State();
        /// <summary>
        /// 自动化类
        /// 自动决定贪食蛇的运动
        /// </summary>
        private AutoShop shop;

        /// <summary>
        /// 游戏的状态
        /// </summary>
        public State GameState
        {
            get
            {
                return gameState;
            }
            set
            {
                gameState = value;
            }
        }        

        /// <summary>
        /// 蛇的头节点
        /// </summary>
        public Point Head
        {
            get
            {
                return Body[0];
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// 从游戏类中传入宽度 高度 和游戏界面直接控制的引用
        /// </summary>
        public Snake(int width, int height, List<List<SnakeLabel>> lbls)
        {
            Width = width;
            Height = height;
            this.lbls = lbls;
            // Width and Height must be set first, because the AvoidDeadAuto instances built here
            // size their visited grids from them.
            shop = new AutoShop(this);
            Body = new List<Point>();
        }

        #endregion

        #region 核心方法

        /// <summary>
        /// 游戏开始
        /// </summary>
        public void StartGame()
        {
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    lbls[i][j].Index = 0;
                }
            }
            // Body is left empty, so OneNewSnake must run before Head or ToNext is used.
            // InitTarget should run after it, since it avoids only cells whose Index is set.
            Body.Clear();
            targets.Clear();
            previous.Clear();
            gameState.IsGameOver = false;
            gameState.IsRun = true;

            gameState.IsShowAgain = false;
        }

        /// <summary>
        /// 创建一个新的贪食蛇
        /// 长度是三
        /// </summary>
        public void OneNewSnake()
        {
            // Indices and Body order agree: (2,0) is the head with Index 1 and (0,0) is the tail
            // with Index 3.
            lbls[0][0].Index = 3;
            lbls[1][0].Index = 2;
            lbls[2][0].Index = 1;          
            Body.Add(new Point(2, 0));
            Body.Add(new Point(1, 0));
            Body.Add(new Point(0, 0));
            Direction = Direction.Right;
            Body.ForEach(p => lbls[p.X][p.Y].Visible = true);
        }

        /// <summary>
        /// 到下一个状态
        /// 如果是自动化模式则改变方向
        /// </summary>
        public bool ToNext(Snake snake, ToolStripStatusLabel statusLabel)
        {
            // The judges run before IsNotGo, so the move checked is the one they chose. When
            // IsHandle is true, the current Direction is used unchanged.
            if (!GameState.IsHandle)
            {
                shop.ChangDirction();
            }
            
            // The tail still holds a nonzero Index here, so heading into the cell it is about to
            // leave ends the game.
            if (IsNotGo())
            {
                statusLabel.Text = "蛇的长度为:" + snake.Length.ToString();
                gameState.IsGameOver = true;
                return true;
            }

            //先取头点P1
            Point p = Head;
            //所有节点序号加1
            Body.ForEach(p3 => { lbls[p3.X][p3.Y].Index = lbls[p3.X][p3.Y].Index + 1; });

            //取蛇的末节点保存P2
            Point p2 = Body[Body.Count - 1];
            //将末节点序号清零 
            lbls[p2.X][p2.Y].Index = 0;
            //移除末节点
            Body.Remove(p2);
            //把末节点放到栈中
            previous.Push(p2);

            //在方向上加一个节点
            switch (Direction)
            {
                // Worked indices for length 3: 1,2,3 become 2,3,4 after the increment, the tail's
                // 4 is cleared, and the new head takes 1, giving 1,2,3 again.
                case Direction.Down://将头结点P1　与方向Y加１后的点索引置为１　
                    lbls[p.X][p.Y + 1].Index = 1;
                    //把这个点放到Body前面
                    Body.Insert(0, new Point(p.X, p.Y + 1));
                    break;
                case Direction.Left:
                    lbls[p.X - 1][p.Y].Index = 1;
                    Body.Insert(0, new Point(p.X - 1, p.Y));
                    break;
                case Direction.Right:
                    lbls[p.X + 1][p.Y].Index = 1;
                    Body.Insert(0, new Point(p.X + 1, p.Y));
                    break;
                case Direction.Up:
                    lbls[p.X][p.Y - 1].Index = 1;                  
                    Body.Insert(0, new Point(p.X, p.Y - 1));
                    break;
                default:
                    break;
            }

            //如果吃到目标点
            //把P2的索引变为最大加一 放到身体后面
            //然后重新初始化目标点
            if (IsEatTarget())
            {
                // After the head insert, Length is back to its old value, so p2 gets old Length +
                // 1 and rejoins as the tail. Length 3 grows to 4.
                lbls[p2.X][p2.Y].Index = this.Length + 1;
                Body.Add(p2);                
                // The tail is restored first, so the new target cannot land on it.
                InitTarget();
            }
            lbls[Head.X][Head.Y].Image = Properties.Resources.snake;
            statusLabel.Text = "蛇的长度为:" + snake.Length.ToString();
            return false;
        }

        /// <summary>
        /// 重放时使用的上一节点的方法
        /// </summary>
        public void ToPrevious()
        {
            int i;
            for (i = 0; i < Body.Count; i++)
            {
                // Each original cell is decremented once, before it is overwritten by the next
                // one. Example: head, a, tail with 1,2,3 become 0,1,2, and Body becomes a, tail, p
                // with p at Index 3, which undoes one move.
                lbls[Body[i].X][Body[i].Y].Index = lbls[Body[i].X][Body[i].Y].Index - 1;
                if (i != Body.Count - 1)
                {
                    Body[i] = Body[i + 1];
                }
            }

            Point p = previous.Pop();
            Body[Body.Count - 1] = p;
            lbls[p.X][p.Y].Index = Body.Count;
        }

        /// <summary>
        /// 吃到目标点
        /// </summary>
        private bool IsEatTarget()
        {
            return (Head.X == this.Target.X && Head.Y == this.Target.Y);
        }

        /// <summary>
        /// 再次运行
        /// </summary>
        public void RunAgain()
        {
            // Resumes from the same body after a game over. Clearing IsHandle makes ToNext keep
            // calling the judges, and they pick a heading at once.
            if (gameState.IsGameOver)
            {
                gameState.IsGameOver = false;
                gameState.IsHandle = false;
                gameState.IsRun = true;
                shop.ChangDirction();
            }
        }

        /// <summary>
        /// 到下一个节点是否能到
        /// </summary>
        private bool IsNotGo()
        {
            // Any nonzero Index blocks the move, the tail included. Left and Up test the zero
            // edge, and Down and Right test the far edge.
            Point p = this.Head;
            switch (this.Direction)
            {
                case Direction.Down:
                    if (p.Y >= this.Height - 1 || lbls[p.X][p.Y + 1].Index != 0)
                    {
                        return true;
                    }
                    return false;
                case Direction.Left:
                    if (p.X == 0 || lbls[p.X - 1][p.Y].Index != 0)
                    {
                        return true;
                    }
                    return false;
                case Direction.Right:
                    if (p.X >= this.Width - 1 || lbls[p.X + 1][p.Y].Index != 0)
                    {
                        return true;
                    }
                    return false;
                default:
                    // Any Direction other than Down, Left or Right is checked as Up.
                    if (p.Y == 0 || lbls[p.X][p.Y - 1].Index != 0)
                    {
                        return true;
                    }
                    return false;
            }

        }

        /// <summary>
        /// 初始化目标点 有重放时直接取用之前的点
        /// 没重放时随机取一个空白点
        /// </summary>
        public void InitTarget()
        {
            // Recorded targets are used front first. When the list runs out, replay ends, so later
            // targets are random and the Target setter records them again.
            if (gameState.IsShowAgain)
            {
                Target = targets[0];
                targets.RemoveAt(0);
                //重播结束处理
                if (targets.Count == 0)
                {
                    gameState.IsShowAgain = false;
                }
                return;
            }     

            // Needs at least one cell with Index 0, since the loop redraws until it finds one. The
            // upper bound of Next is exclusive, giving x in 0..Width-1 and y in 0..Height-1.
            Random r = new Random();
            int i, j;
            do
            {
                i = r.Next(0, Width);
                j = r.Next(0, Height);
            }
            while (lbls[i][j].Index != 0);
            Target = new Point(i, j);
        }

        #endregion

    }
}
