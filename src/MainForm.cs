/*
 * Builds the game window: a 30 by 20 grid of hidden cell labels handed to Snake, a menu whose
 * items flip Snake's game-state flags or call its actions, a status label, and a timer that
 * advances the snake one step per tick. All state lives in the shared snake object. The form only
 * reads its flags to decide whether a tick, a step back or an arrow key may act. File menu items
 * go through WithFile, which shows a dialog and passes the chosen path to a SnakeIO method or to
 * Replay.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace 贪食蛇
{
    /// <summary>
    /// 游戏主窗体
    /// 建立格子矩阵、贪食蛇、存取类、计时器和状态栏
    /// </summary>
    internal class MainForm : Form
    {
        #region Properties

        /// <summary>
        /// Grid size in cells and the pixel size of one cell, so the board is 30*20=600 by
        /// 20*20=400 pixels.
        /// </summary>
        private const int BoardWidth = 30;
        private const int BoardHeight = 20;
        private const int CellSize = 20;

        /// <summary>
        /// 手动模式下方向键对应的方向
        /// </summary>
        private static readonly Dictionary<Keys, Direction> keyDirections = new Dictionary<Keys, Direction>
        {
            { Keys.Up, Direction.Up },
            { Keys.Down, Direction.Down },
            { Keys.Left, Direction.Left },
            { Keys.Right, Direction.Right }
        };

        /// <summary>
        /// Internal so the tests can drive and inspect the game through it directly.
        /// </summary>
        internal Snake snake;

        private SnakeIO snakeIO;

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and can touch the labels directly.
        /// </summary>
        private Timer timer = new Timer();

        private ToolStripStatusLabel statusLabel = new ToolStripStatusLabel("蛇的长度为:0");

        #endregion

        #region 构造函数

        public MainForm()
        {
            Text = "贪食蛇";
            Panel board = new Panel { Dock = DockStyle.Fill };
            // The outer list is columns (x) and the inner list is rows (y), so a cell is
            // lbls[x][y]; the cell at column 3, row 5 sits at pixel (60, 100).
            List<List<SnakeLabel>> lbls = new List<List<SnakeLabel>>();
            for (int i = 0; i < BoardWidth; i++)
            {
                List<SnakeLabel> column = new List<SnakeLabel>();
                for (int j = 0; j < BoardHeight; j++)
                {
                    SnakeLabel lbl = new SnakeLabel
                    {
                        Location = new Point(i * CellSize, j * CellSize),
                        Size = new Size(CellSize, CellSize)
                    };
                    column.Add(lbl);
                    board.Controls.Add(lbl);
                }
                lbls.Add(column);
            }
            snake = new Snake(BoardWidth, BoardHeight, lbls);
            snakeIO = new SnakeIO(snake);

            ToolStripMenuItem game = new ToolStripMenuItem("游戏");
            game.DropDownItems.Add("新游戏", null, NewGame_Click);
            // These items flip flags on the shared game state and redraw nothing; the next tick or
            // call reads the new value.
            game.DropDownItems.Add("暂停/继续", null, (s, e) => snake.GameState.IsRun = !snake.GameState.IsRun);
            game.DropDownItems.Add("手动/自动", null, (s, e) => snake.GameState.IsHandle = !snake.GameState.IsHandle);
            game.DropDownItems.Add("再次运行", null, (s, e) => snake.RunAgain());
            game.DropDownItems.Add("后退一步", null, StepBack_Click);
            ToolStripMenuItem file = new ToolStripMenuItem("文件");
            file.DropDownItems.Add("保存蛇", null, (s, e) => WithFile(new SaveFileDialog(), snakeIO.SaveSnake));
            file.DropDownItems.Add("载入蛇", null, (s, e) => WithFile(new OpenFileDialog(), snakeIO.LoadSnake));
            file.DropDownItems.Add("保存靶子", null, (s, e) => WithFile(new SaveFileDialog(), snakeIO.SaveTaget));
            file.DropDownItems.Add("重放", null, (s, e) => WithFile(new OpenFileDialog(), Replay));
            MenuStrip menu = new MenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { game, file });
            StatusStrip status = new StatusStrip();
            status.Items.Add(statusLabel);

            // 先加入的控件最后停靠,所以棋盘先加入,填满菜单和状态栏之间的地方
            Controls.Add(board);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;
            // Board height plus the menu and status strips' own heights, so the docked board gets
            // exactly 400 pixels, and the fixed border keeps it that size.
            ClientSize = new Size(BoardWidth * CellSize, BoardHeight * CellSize + menu.PreferredSize.Height + status.PreferredSize.Height);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            // 100 ms per tick gives about ten moves a second; the timer runs from the start, but
            // ticks do nothing until a snake exists.
            timer.Interval = 100;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        #endregion

        #region 事件

        /// <summary>
        /// 每一拍走一步,暂停、游戏结束或还没有蛇时不走
        /// </summary>
        internal void Timer_Tick(object sender, EventArgs e)
        {
            if (snake.GameState.IsRun && !snake.GameState.IsGameOver && snake.Length > 0)
            {
                // The status label is passed in so the step can update the shown length.
                snake.ToNext(snake, statusLabel);
            }
        }

        private void NewGame_Click(object sender, EventArgs e)
        {
            // The game state is reset first, then a body is laid out, and only then is a target
            // placed on the board.
            snake.StartGame();
            snake.OneNewSnake();
            snake.InitTarget();
        }

        /// <summary>
        /// 暂停时每用一次后退一步
        /// </summary>
        private void StepBack_Click(object sender, EventArgs e)
        {
            // This only acts while paused, so the next timer tick never immediately replaces the
            // restored move; with no saved moves the click does nothing.
            if (!snake.GameState.IsRun && snake.previous.Count > 0)
            {
                snake.ToPrevious();
            }
        }

        /// <summary>
        /// 手动模式下用方向键改变蛇的方向
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Direction d;
            // keyData carries modifier bits, so Shift+Up does not match and falls through; in auto
            // mode every key goes to the base handler.
            if (snake.GameState.IsHandle && keyDirections.TryGetValue(keyData, out d))
            {
                snake.Direction = d;
                // Returning true marks the key handled, so the arrows do not also move focus
                // between controls.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 重放:载入保存的靶子,新的蛇按原来的顺序再遇到它们
        /// </summary>
        internal void Replay(string fileName)
        {
            // Targets are loaded first, and InitTarget then puts out the first of them.
            snakeIO.LoadTaget(fileName);
            snake.InitTarget();
        }

        /// <summary>
        /// 选好文件后做存取,取消则什么也不做
        /// </summary>
        private void WithFile(FileDialog dialog, Action<string> action)
        {
            // Disposes the dialog whether or not a file was chosen.
            using (dialog)
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    action(dialog.FileName);
                }
            }
        }

        #endregion
    }
}
