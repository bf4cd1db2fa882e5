/*
 * Base for the direction judges, which share one Snake, may set its Direction in JudgeDirection
 * and link to the next judge through NextJudge.
 */
using System;

namespace 贪食蛇
{
    /// <summary>
    /// 决定贪食蛇下一步走哪里的类
    /// </summary>
    internal abstract class Auto:ICloneable
    {
        protected Snake snake;

        public Auto(Snake s)
        {
            snake = s;
        }

        public Auto NextJudge { get; set; }

        public object Clone()
        {
            // MemberwiseClone is shallow, so a copy shares the same Snake and the same NextJudge
            // object.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 决定蛇的方向,子类继承满足自己的方向时,就改变自己方向
        /// 不继承,不改变方向
        /// </summary>
        public abstract void JudgeDirection();

    }
}
