/*
 * Drives MainForm through its menu items and calls Timer_Tick by hand, one call per step, instead
 * of waiting on the timer. Each test builds its own form, starts a new game, and then checks the
 * shared snake's body, head, targets, flags and cell indexes. The helpers find menu items by their
 * text, flatten the cell indexes column by column, and compare the shown cells with the body and
 * targets. Save, load and replay go through SnakeIO and temporary files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Every control needs the one X display; the tests take it in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace 贪食蛇
{
    /// <summary>
    /// One test per job of the game, through the main window where the job's steps live there.
    /// </summary>
    public class JobTests
    {
        #region helpers

        /// <summary>
        /// Looks through every top menu's drop-down items; Single throws if no item or more than
        /// one has the text, so a renamed item fails the test.
        /// </summary>
        private static void Click(MainForm form, string text)
        {
            form.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>())
                .Single(item => item.Text == text)
                .PerformClick();
        }

        private static int[] Indexes(Snake snake)
        {
            // Flattened column by column, x outer and y inner, so two snakes compare cell by cell.
            return snake.lbls.SelectMany(column => column.Select(lbl => lbl.Index)).ToArray();
        }

        /// <summary>
        /// The cells shown on a shown window are the body's and the targets'.
        /// </summary>
        private static void AssertBoardShowsBodyAndTargets(Snake snake)
        {
            // Visible only reads true once the form itself is shown, so this check holds only
            // after Show.
            IEnumerable<Point> shown = from x in Enumerable.Range(0, snake.Width)
                                       from y in Enumerable.Range(0, snake.Height)
                                       where snake.lbls[x][y].Visible
                                       select new Point(x, y);
            // Sorted by X then Y to match the query's order; a duplicate point or an extra shown
            // cell makes the sequences differ.
            Assert.Equal(snake.Body.Concat(snake.targets).OrderBy(p => p.X).ThenBy(p => p.Y), shown);
        }

        #endregion

        [Fact]
        public void NewGamePlaysItselfUntilGameOver()
        {
            using (MainForm form = new MainForm())
            {
                Click(form, "新游戏");
                // The cap turns an automatic run that never ends into a failure instead of a hang.
                for (int tick = 0; tick < 100000 && !form.snake.GameState.IsGameOver; tick++)
                {
                    form.Timer_Tick(null, null);
                }

                Assert.True(form.snake.GameState.IsGameOver);
                // The run must leave a snake longer than 3 cells, and the status label must show
                // that same length.
                Assert.True(form.snake.Length > 3);
                Assert.Equal("蛇的长度为:" + form.snake.Length, form.Controls.OfType<StatusStrip>().Single().Items[0].Text);
            }
        }

        [Fact]
        public void ManualSteeringIntoTheWallEndsTheGame()
        {
            using (MainForm form = new MainForm())
            {
                Click(form, "新游戏");
                Click(form, "手动/自动");
                // The new head starts at (2,0) on the top row, so one step up leaves the board.
                form.snake.Direction = Direction.Up;

                form.Timer_Tick(null, null);

                Assert.True(form.snake.GameState.IsGameOver);
                // When a move would leave the board, the head stays where it was.
                Assert.Equal(new Point(2, 0), form.snake.Head);
            }
        }

        [Fact]
        public void PauseStopsTheSnakeAndResumeMovesItAgain()
        {
            using (MainForm form = new MainForm())
            {
                Click(form, "新游戏");
                Click(form, "暂停/继续");
                form.Timer_Tick(null, null);
                // While paused, the tick leaves the head on its starting cell.
                Assert.Equal(new Point(2, 0), form.snake.Head);

                Click(form, "暂停/继续");
                form.Timer_Tick(null, null);
                Assert.NotEqual(new Point(2, 0), form.snake.Head);
            }
        }

        [Fact]
        public void RunAgainActsOnlyAfterGameOverAndLetsTheSnakeSteerItself()
        {
            using (MainForm form = new MainForm())
            {
                Click(form, "新游戏");
                Click(form, "手动/自动");
                // Before game over this item changes nothing, and manual mode stays on.
                Click(form, "再次运行");
                Assert.True(form.snake.GameState.IsHandle);

                form.snake.Direction = Direction.Up;
                form.Timer_Tick(null, null);
                Assert.True(form.snake.GameState.IsGameOver);
                // After game over it restarts the run and switches back to automatic steering.
                Click(form, "再次运行");

                Assert.False(form.snake.GameState.IsGameOver);
                Assert.False(form.snake.GameState.IsHandle);
                form.Timer_Tick(null, null);
                Assert.NotEqual(new Point(2, 0), form.snake.Head);
            }
        }

        [Fact]
        public void StepBackWhilePausedGivesBackTheMoveBefore()
        {
            using (MainForm form = new MainForm())
            {
                // The form is shown so that cell Visible values are real for the board checks
                // below.
                form.Show();
                // A target away from the head, so that the one move eats nothing.
                do
                {
                    Click(form, "新游戏");
                }
                while (Math.Abs(form.snake.Target.X - 2) + form.snake.Target.Y == 1);
                List<Point> body = form.snake.Body.ToList();
                int[] indexes = Indexes(form.snake);
                form.Timer_Tick(null, null);
                AssertBoardShowsBodyAndTargets(form.snake);
                List<Point> moved = form.snake.Body.ToList();
                // The game is still running, so this step back must be ignored.
                Click(form, "后退一步");
                Assert.Equal(moved, form.snake.Body);

                Click(form, "暂停/继续");
                Click(form, "后退一步");
                // Two step-backs after one move must still end on the starting body, so stepping
                // back beyond the start changes nothing.
                Click(form, "后退一步");

                Assert.Equal(body, form.snake.Body);
                // The cell indexes must come back too, not just the body points.
                Assert.Equal(indexes, Indexes(form.snake));
                AssertBoardShowsBodyAndTargets(form.snake);
            }
        }

        [Fact]
        public void SavedSnakeLoadsBackAndGoesOn()
        {
            string file = Path.GetTempFileName();
            using (MainForm form = new MainForm())
            using (MainForm other = new MainForm())
            {
                Click(form, "新游戏");
                for (int i = 0; i < 5; i++)
                {
                    form.Timer_Tick(null, null);
                }
                // Saved and loaded through separate SnakeIO objects on two forms, so only the file
                // carries the state across.
                new SnakeIO(form.snake).SaveSnake(file);

                new SnakeIO(other.snake).LoadSnake(file);

                Assert.Equal(form.snake.Direction, other.snake.Direction);
                Assert.Equal(form.snake.Target, other.snake.Target);
                Assert.Equal(form.snake.Body, other.snake.Body);
                Assert.Equal(Indexes(form.snake), Indexes(other.snake));
                // A loaded snake is left running.
                Assert.True(other.snake.GameState.IsRun);
            }
        }

        [Fact]
        public void ReplayPutsTheSavedTargetsOutAgainInOrder()
        {
            string file = Path.GetTempFileName();
            using (MainForm form = new MainForm())
            {
                Click(form, "新游戏");
                // Runs until four targets have been recorded or the cap is hit.
                for (int tick = 0; tick < 10000 && form.snake.targets.Count < 4; tick++)
                {
                    form.Timer_Tick(null, null);
                }
                new SnakeIO(form.snake).SaveTaget(file);
                List<Point> saved = form.snake.targets.ToList();

                form.Replay(file);
                // seen gets each new target once, in the order the replay puts them out.
                List<Point> seen = new List<Point> { form.snake.Target };
                for (int tick = 0; tick < 10000 && seen.Count <= saved.Count; tick++)
                {
                    form.Timer_Tick(null, null);
                    if (form.snake.Target != seen.Last())
                    {
                        seen.Add(form.snake.Target);
                    }
                }

                Assert.Equal(saved, seen.Take(saved.Count));
                Assert.False(form.snake.GameState.IsShowAgain);
                // After the saved targets run out, replay mode is off and only the latest target
                // remains in the list.
                Assert.Equal(new[] { seen.Last() }, form.snake.targets);
            }
        }
    }
}
