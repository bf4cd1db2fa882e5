/*
 * Leads the judge chain when no neighbour's region holds the target; its JudgeDirection leaves the
 * heading to the AvoidDeadAuto after it.
 */
namespace 贪食蛇
{
    /// <summary>
    /// 计划绕过身体追蹤尾巴吃目标的类(未实现)
    /// </summary>
    internal class BypassAuto:Auto
    {
        public BypassAuto(Snake s)
            : base(s)
        { }

        #region 方法

        private void CalRectangle()
        { }

        #endregion

        #region 继承的方法

        public override void JudgeDirection()
        { }

        #endregion

    }
}
