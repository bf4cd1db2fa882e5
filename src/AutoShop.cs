/*
 * Chooses the snake's heading once per step by running a chain of judges in order, so a later
 * judge can override an earlier one's choice. The chain starts at EatTargetAuto when the target is
 * reachable and at BypassAuto otherwise, and both chains end at the same AvoidDeadAuto.
 */
namespace 贪食蛇
{
    /// <summary>
    /// 自动战斗类,内部包含另外的三个类决定方向
    /// EatTargetAuto
    /// AvoidDeadAuto
    /// BypassAuto
    /// 通过链等责任方式进行判断
    /// </summary>
    internal class AutoShop
    {
        Auto head;
        EatTargetAuto eatTarget;
        Snake snake;
        AvoidDeadAuto avoid;
        BypassAuto bypass;
        Auto judge;

        public AutoShop(Snake s)
        {
            snake = s;
            eatTarget = new EatTargetAuto(snake);
            avoid = new AvoidDeadAuto(snake);
            bypass = new BypassAuto(snake);
            eatTarget.NextJudge = avoid;
            bypass.NextJudge = avoid;
            head = eatTarget;
        }

        /// <summary>
        /// 方向判断
        /// </summary>
        public void ChangDirction()
        {
            // CanToTarget flood-fills from the head's four neighbours. BypassAuto's JudgeDirection
            // sets nothing, so when it leads only AvoidDeadAuto acts.
            if (avoid.CanToTarget())
            {
                head = eatTarget;
            }
            else
            {
                head = bypass;
            }

            // Only the head judge is copied; the walk still reaches the shared avoid instance and
            // stops at its null NextJudge.
            judge = head.Clone() as Auto;

            while (judge!=null)
            {
                judge.JudgeDirection();
                judge = judge.NextJudge;
            }
            
        }
    }
}
