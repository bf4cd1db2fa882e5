/*
 * Steers the head toward the target one axis at a time. It keeps the current heading until the
 * head reaches or passes the target's column or row, then turns onto the other axis toward the
 * target. A turn is made only when IsCanGo approves the region beyond it; otherwise the heading
 * stays and the AvoidDeadAuto next in the chain checks it. Each heading only tries the two
 * perpendicular turns, so it never reverses.
 */
using System.Drawing;

namespace 贪食蛇
{
    /// <summary>
    /// 直接吃目标类
    /// 判断使用的类 谁在前判断谁
    /// </summary>
    internal class EatTargetAuto : Auto
    {        
        AvoidDeadAuto avoid;

        public EatTargetAuto(Snake s)
            : base(s)
        {
            // This AvoidDeadAuto is separate from the one in AutoShop's chain, so fills made here
            // leave that instance's fields untouched.
            avoid = new AvoidDeadAuto(s);
        }

        #region 帮助方法

        private void EatTarget()
        {
            if (snake.Direction == Direction.Left)
            {
                Point p = snake.Head;
                // Example: heading Left at (5,3) with the target at (5,8), 5 <= 5 so UpOrDown
                // runs, and 3 < 8 tries Down.
                if (p.X <= snake.Target.X)
                {
                    UpOrDown();
                }
            }

            else if (snake.Direction == Direction.Right)
            {
                Point p = snake.Head;
                if (p.X >= snake.Target.X)
                {
                    UpOrDown();
                }
            }

            else if (snake.Direction == Direction.Up)
            {
                Point p = snake.Head;
                if (p.Y <= snake.Target.Y)
                {
                    LeftOrRight();
                }
            }

            else if (snake.Direction == Direction.Down)
            {
                Point p = snake.Head;
                if (p.Y >= snake.Target.Y)
                {
                    LeftOrRight();
                }
            }
        }

        private void LeftOrRight()
        {
            Point p = snake.Head;
            // Equal coordinates take this first branch, so a head already on the target's column
            // tries Left; in UpOrDown, a head on its row tries Up.
            if (p.X >= snake.Target.X)
            {
                if (avoid.IsCanGo(Direction.Left))
                {
                    snake.Direction = Direction.Left;
                    return;
                }
            }
            else if (p.X < snake.Target.X)
            {
                if (avoid.IsCanGo(Direction.Right))
                {
                    snake.Direction = Direction.Right;
                    return;
                }
            }
        }

        private void UpOrDown()
        {
            Point p = snake.Head;
            if (p.Y >= snake.Target.Y)
            {
                if (avoid.IsCanGo(Direction.Up))
                {
                    snake.Direction = Direction.Up;
                    return;
                }
            }
            else if (p.Y < snake.Target.Y)
            {
                if (avoid.IsCanGo(Direction.Down))
                {
                    snake.Direction = Direction.Down;
                    return;
                }
            }
        }

        #endregion 帮助方法        

        #region 继承的方法

        public override void JudgeDirection()
        {
            EatTarget();
        }

        #endregion        

    }
}
