/*
 * Runs xUnit checks on snake rules: two steering choosers, a single move, and loading a snake
 * file. Each check builds a grid of labels indexed as lbls[x][y] and lays a snake on it, head
 * first. It then calls one step and asserts on the resulting Direction, Body, label Index values
 * or GameState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace 贪食蛇
{
    /// <summary>
    /// The rules that the jobs rest on: the steering chain, the move check and the snake file.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds width columns of height fresh labels each, so Board(5, 5) holds 25 labels and a
        /// point (x, y) is lbls[x][y].
        /// </summary>
        private static List<List<SnakeLabel>> Board(int width, int height)
        {
            return Enumerable.Range(0, width)
                .Select(x => Enumerable.Range(0, height).Select(y => new SnakeLabel()).ToList())
                .ToList();
        }

        /// <summary>
        /// A snake whose body lies on the given cells, head first, with indexes 1 to the tail.
        /// </summary>
        private static Snake Place(int width, int height, Direction direction, params Point[] body)
        {
            Snake snake = new Snake(width, height, Board(width, height));
            for (int i = 0; i < body.Length; i++)
            {
                snake.Body.Add(body[i]);
                // Numbers the body from 1 at the head up to Body.Count at the tail; the checks
                // below read these numbers back.
                snake.lbls[body[i].X][body[i].Y].Index = i + 1;
            }
            snake.Direction = direction;
            return snake;
        }

        /// <summary>
        /// Heading Up would put the head on (3,2), whose other neighbours (2,2), (4,2) and (3,1)
        /// are all body; turning Right reaches (4,3) instead.
        /// </summary>
        [Fact]
        public void AvoidDeadTurnsFromADeadEndIntoTheLargerRegion()
        {
            // Heading up into the one free cell (3,2) that the neck's hook closes, far from the
            // tail; the way right leads to the rest of the board.
            Snake snake = Place(10, 6, Direction.Up,
                new Point(3, 3), new Point(3, 4), new Point(2, 4), new Point(2, 3), new Point(2, 2),
                new Point(2, 1), new Point(3, 1), new Point(4, 1), new Point(4, 2), new Point(5, 2),
                new Point(6, 2), new Point(7, 2), new Point(8, 2));

            new AvoidDeadAuto(snake).JudgeDirection();

            Assert.Equal(Direction.Right, snake.Direction);
        }

        [Fact]
        public void AvoidDeadBreaksTiesOnlyAmongTheLargestRegions()
        {
            // Down and Left share the large region; the one cell (4,2) on the right borders index
            // 17, higher than any the large region borders, but cannot be left in time.
            Snake snake = Place(8, 6, Direction.Right,
                new Point(3, 2), new Point(3, 1), new Point(4, 1), new Point(4, 0), new Point(5, 0),
                new Point(6, 0), new Point(7, 0), new Point(7, 1), new Point(7, 2), new Point(6, 2),
                new Point(6, 3), new Point(6, 4), new Point(5, 4), new Point(4, 4), new Point(4, 3),
                new Point(5, 3), new Point(5, 2), new Point(5, 1), new Point(6, 1));

            new AvoidDeadAuto(snake).JudgeDirection();

            Assert.Equal(Direction.Down, snake.Direction);
        }

        [Fact]
        public void EatingTheTargetGrowsTheSnakeAtTheTail()
        {
            Snake snake = Place(5, 5, Direction.Right, new Point(2, 0), new Point(1, 0), new Point(0, 0));
            snake.GameState.IsHandle = true;
            snake.Target = new Point(3, 0);

            // A move that doesn't end the game returns false, unlike the true returned by the
            // moves in the game-over check.
            Assert.False(snake.ToNext(snake, new ToolStripStatusLabel()));

            // The head at (2,0) steps Right onto the target at (3,0), and the old tail (0,0)
            // stays, so the length goes from 3 to 4.
            Assert.Equal(new[] { new Point(3, 0), new Point(2, 0), new Point(1, 0), new Point(0, 0) }, snake.Body);
            Assert.Equal(new[] { 1, 2, 3, 4 }, snake.Body.Select(p => snake.lbls[p.X][p.Y].Index));
            // Target is read after the move, so this checks that the cell now holding the target
            // has index 0.
            Assert.Equal(0, snake.lbls[snake.Target.X][snake.Target.Y].Index);
        }

        /// <summary>
        /// The head is at (4,2) heading Right. (8,5) lies ahead, so the snake keeps Right. (1,5)
        /// lies behind and below, so it turns Down rather than Left. (0,2) lies straight behind, so
        /// Up is expected.
        /// </summary>
        [Theory]
        [InlineData(8, 5, "Right")]
        [InlineData(1, 5, "Down")]
        [InlineData(0, 2, "Up")]
        public void EatTargetTurnsTowardTheTargetAndNeverReverses(int x, int y, string expected)
        {
            Snake snake = Place(10, 6, Direction.Right, new Point(4, 2), new Point(3, 2), new Point(2, 2));
            snake.Target = new Point(x, y);

            new EatTargetAuto(snake).JudgeDirection();

            Assert.Equal(expected, snake.Direction.ToString());
        }

        /// <summary>
        /// The first four rows each put the head on an edge facing outward. The last row heads Left
        /// from (2,2) straight into the neck at (1,2).
        /// </summary>
        [Theory]
        [InlineData("Up", 2, 0, 2, 1)]
        [InlineData("Down", 2, 4, 2, 3)]
        [InlineData("Left", 0, 2, 1, 2)]
        [InlineData("Right", 4, 2, 3, 2)]
        [InlineData("Left", 2, 2, 1, 2)]
        public void MoveOffTheBoardOrIntoTheBodyEndsTheGame(string direction, int headX, int headY, int neckX, int neckY)
        {
            Snake snake = Place(5, 5, (Direction)Enum.Parse(typeof(Direction), direction), new Point(headX, headY), new Point(neckX, neckY));
            snake.GameState.IsHandle = true;
            snake.Target = new Point(4, 4);

            Assert.True(snake.ToNext(snake, new ToolStripStatusLabel()));
            Assert.True(snake.GameState.IsGameOver);
            // The head keeps its starting cell, so the failed move is not applied to the body.
            Assert.Equal(new Point(headX, headY), snake.Head);
        }

        [Fact]
        public void SnakeFileWithABadHeadingDoesNotLoad()
        {
            // The temp file's first line names a heading that is not a Direction value, followed
            // by two body points.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Sideways\n1,1\n2,1\n");
            Snake snake = new Snake(5, 5, Board(5, 5));

            Assert.Throws<ArgumentException>(() => new SnakeIO(snake).LoadSnake(file));
        }
    }
}
