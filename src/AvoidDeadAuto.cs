/*
 * Keeps the snake out of pockets too small to survive in by flood-filling the empty cells
 * reachable from a neighbour of the head and counting them. Every fill goes through CalBlank,
 * which first resets the visited grid, outIndex and canEatTarget, so those fields describe only
 * the latest fill and must be read right after it. JudgeDirection tests the current heading with
 * IsCanGo and calls AvoidDead only when that test fails. AvoidDead compares the fills for all four
 * neighbours. CanToTarget reuses the same fills to report whether any neighbour's region holds the
 * target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace 贪食蛇
{
    /// <summary>
    /// 避免进入死胡同的类
    /// </summary>
    internal class AvoidDeadAuto : Auto
    {
        #region init

        /// <summary>
        /// Visited flags indexed [x][y]. The grid is one larger than the board each way, but IsOut
        /// stops fills before the extra row and column.
        /// </summary>
        List<List<bool>> points = new List<List<bool>>();

        /// <summary>
        /// 已出的序号
        /// </summary>
        private int outIndex;

        /// <summary>
        /// 是否道路是否能到目标
        /// </summary>
        private bool canEatTarget;

        /// <summary>
        /// 获得出口点
        /// </summary>
        private Point outPoint;

        public AvoidDeadAuto(Snake s)
            : base(s) 
        {
            for (int i = 0; i <= snake.Width; i++)
            {
                List<bool> rows = new List<bool>();
                for (int j = 0; j <= snake.Height; j++)
                {
                    rows.Add(false);
                }
                points.Add(rows);
            }
        }

        #endregion

        #region 避开死胡同方法

        /// <summary>
        /// 避开死胡同方法
        /// </summary>
        private void AvoidDead()
        {
            List<OutParameter> outps = new List<OutParameter>();
            int blankCount;
            Point p;
            Direction d;

            //求出蛇能走的点的数量
            for (int i = 0; i <= 3; i++)
            {
                // Convert maps Up, Down and Left by name and every other value to (1,0).
                d = (Direction)i;
                p = Convert(d);
                // The cell behind the head is Body[1], which is occupied, so its fill returns 0
                // and reversing is never offered. An outside neighbour also gives 0.
                blankCount = CalBlank(snake.Head.X + p.X, snake.Head.Y + p.Y);
                if (blankCount != 0)
                {
                    // outIndex is read right after its own fill, pairing each direction with the
                    // highest body index on its region's border.
                    outps.Add(new OutParameter(blankCount, outIndex, d));
                }
            }

            //如果是只有一个选择时
            if (outps.Count == 1)
            {
                snake.Direction = outps[0].Direction;
                return;
            }

            //方向判断
            int maxBlank = 0, maxCount, j, k;
            // Pick the neighbour with the largest free region. Neighbours joined through the same
            // region get equal counts, so ties are common. maxCount counts how many share the
            // maximum.
            maxCount = 0;
            j = 0;
            for (k = 0; k < outps.Count; k++)
            {
                if (outps[k].BlankCount > maxBlank)
                {
                    maxBlank = outps[k].BlankCount;
                    j = k;
                    maxCount = 1;
                }
                else if (outps[k].BlankCount == maxBlank)
                {
                    maxCount++;
                }
            }

            // Example: counts 12, 12 and 5 give maxBlank 12 with maxCount 2, so the tie-break
            // below runs. Counts 12 and 5 pick the first neighbour at once.
            if (maxCount == 1)
            {
                snake.Direction = outps[j].Direction;
                return;
            }

            // Head minus Body[1] is the unit step of the last move, which Convert turns back into
            // a direction.
            Direction oldD = Convert(snake.Head - new Size(snake.Body[1]));            
            outps.ForEach(ps => 
                {
                    if (ps.Direction == oldD && ps.BlankCount == maxBlank)
                    {
                        snake.Direction = oldD;
                    }
                });
            

            // Tie-break on OutIndex, the highest body index met at the edge of each region, among
            // the neighbours of the largest region alone. Only a unique positive maximum decides; a
            // fill that touched no body keeps -1.
            outps = outps.FindAll(ps => ps.BlankCount == maxBlank);
            // Example: OutIndex values 7 and 4 pick the region bordering segment 7, the one nearer
            // the tail. Values 7 and 7, or -1 and -1, fall through to outps[0].
            int maxOutIndex = 0;
            maxCount = 0;
            for (j = 0; j < outps.Count; j++)
            {
                if (outps[j].OutIndex > maxOutIndex)
                {
                    maxOutIndex = outps[j].OutIndex;
                    k = j;
                    maxCount = 1;
                }
                else if (outps[j].OutIndex == maxOutIndex)
                {
                    maxCount++;
                }
            }

            if (maxCount == 1)
            {
                snake.Direction = outps[k].Direction;
                return;
            }

            // outps is empty only when no neighbour was open, and then Direction stays as it was.
            if (outps.Count > 0)
            {
                snake.Direction = outps[0].Direction;
            }
        }

        /// <summary>
        /// 方向转换
        /// </summary>
        /// <param name="p">偏移向量</param>
        /// <returns>返回方向</returns>
        private Direction Convert(Point p)
        {
            // Worked values: (0,-1) gives n=-4, flipped to 5, so the result is 0. (0,1) gives 1,
            // (-1,0) gives n=-2, flipped to 3, so the result is 2, and (1,0) gives 3.
            int n = 2 * p.X + 4 * p.Y;
            if (n < 0)
            {
                n *= -1;
                n++;
            }
            return (Direction)(5 - n);
        }

        /// <summary>
        /// 方向转换
        /// </summary>
        /// <param name="d">方向</param>
        /// <returns>返回方向向量</returns>
        private Point Convert(Direction d)
        {
            switch (d)
            {
                case Direction.Up:
                    return new Point(0, -1);
                case Direction.Down:
                    return new Point(0, 1);
                case Direction.Left:
                    return new Point(-1, 0);
                default:
                    return new Point(1, 0);
            }
        }

        private bool IsBlank(int x, int y)
        {
            if (IsOut(x, y))
            {
                return false;
            }

            if (snake.lbls[x][y].Index != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 能否走
        /// </summary>
        public bool IsCanGo(Direction d)
        {
            Point p = Convert(d);
            int blankCount = CalBlank(snake.Head.X + p.X, snake.Head.Y + p.Y);
            // The region must hold more than four cells per move until the bordering segment
            // frees. ToNext raises every index by one and clears the tail, so segment k leaves
            // after Length-k+1 moves without eating. Example: Length 10 and border segment 7 need
            // more than 12 cells. A region touching no body has outIndex -1 and needs more than
            // (Length+1)*4. A blocked neighbour gives 0 cells against a threshold of at least 0,
            // so it fails.
            if (blankCount > (snake.Length - outIndex) * 4)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 初始化相关的方法

        /// <summary>
        /// 初始化points集合
        /// points[][]中的false
        /// 表示该点没有被访问
        /// </summary>
        private void InitPoints()
        {
            for (int i = 0; i <= snake.Width; i++)
            {
                for (int j = 0; j <= snake.Height; j++)
                {
                    points[i][j] = false;
                }
            }
            // -1 is below every body index, which start at 1, so any occupied border cell replaces
            // it.
            outIndex = -1;
            canEatTarget = false;
        }

        /// <summary>
        /// 能否到达目标
        /// </summary>
        public bool CanToTarget()
        {
            // Each CalBlank resets canEatTarget, so each check reads only the fill just made.
            CalBlank(snake.Head.X - 1, snake.Head.Y);
            if (canEatTarget)
            {
                return true;
            }

            CalBlank(snake.Head.X + 1, snake.Head.Y);
            if (canEatTarget)
            {
                return true;
            }

            CalBlank(snake.Head.X, snake.Head.Y - 1);
            if (canEatTarget)
            {
                return true;
            }

            CalBlank(snake.Head.X, snake.Head.Y + 1);
            if (canEatTarget)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region 核心判断方法

        /// <summary>
        /// 求这一个点能走的点的数量
        /// </summary>
        /// <param name="x">该点的x坐标</param>
        /// <param name="y">该点的y坐标</param>
        /// <returns>返回能走的点的数量</returns>
        private int CalBlank(int x, int y)
        {
            // Without the reset, cells visited by an earlier fill would be skipped and counted as
            // 0.
            InitPoints();
            return CalBlankSon(x, y);
        }

        /// <summary>
        /// 递归调用判断的子判断方法
        /// </summary>
        private int CalBlankSon(int x, int y)
        {
            int blankCount = 0;

            //如果能走到目标点就
            //设canEatTarget为true
            // The target check runs before the bounds and occupancy tests.
            if (snake.Target.X == x)
            {
                if (snake.Target.Y == y)
                {
                    canEatTarget = true;
                }
            }

            //如果越界退出递归
            if (IsOut(x, y))
            {
                return 0;
            }

            // Index 0 is an empty cell. Body cells run from 1 at the head to Length at the tail,
            // so the largest index met on the border is the segment ToNext clears soonest.
            int index = snake.lbls[x][y].Index;

            //如果被占用
            if (index != 0)
            {
                //取最后一个被占用的点
                //用来作为出口点
                if (index > outIndex)
                {
                    outPoint = new Point(x, y);
                    outIndex = index;
                }
                return 0;
            }

            //如果被 points[][]中的相关位置为true 则返回0
            if (points[x][y])
            {
                return 0;
            }
            // The cell is marked before recursing, so it is counted once. A dead-end corridor of
            // three empty cells returns 1+1+1 = 3.
            blankCount++;

            //把points[][]中的相关位置 置为true
            points[x][y] = true;

            //递归调用它的四个邻居
            blankCount += CalBlankSon(x - 1, y);
            blankCount += CalBlankSon(x + 1, y);
            blankCount += CalBlankSon(x, y - 1);
            blankCount += CalBlankSon(x, y + 1);
            return blankCount;
        }

        /// <summary>
        /// 是否地图外
        /// </summary>
        private bool IsOut(int x, int y)
        {
            if (x < 0 || x > snake.Width - 1 || y < 0 || y > snake.Height - 1)
            {
                return true;
            }
            return false;
        }       

        #endregion

        #region 继承的方法

        public override void JudgeDirection()
        {
            // Runs after EatTargetAuto in both chains, so it re-checks whatever heading that judge
            // set.
            if (!IsCanGo(snake.Direction))
            {
                AvoidDead();
            }
        }

        #endregion

        /// <summary>
        /// Result of one neighbour's fill: the region size, the highest body index on its border,
        /// and the direction that leads there.
        /// </summary>
        private class OutParameter
        {
            public OutParameter(int count, int index, Direction d)
            {
                this.BlankCount = count;
                this.OutIndex = index;
                this.Direction = d;
            }
            public int BlankCount { get; set; }
            public int OutIndex { get; set; }
            public Direction Direction { get; set; }
        }

    }
}
