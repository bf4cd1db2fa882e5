/*
 * Saves and restores game state as plain text files of "x,y" coordinate lines. A snake file holds
 * the direction name, then the target point, then one body point per line. A target file holds
 * only points. Each Load method calls StartGame on the shared Snake before reading, so the file
 * fills a freshly started game. The Save methods write the same layout the loaders parse, so a
 * save followed by a load gives the same data back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace 贪食蛇
{
    class SnakeIO
    {
        /// <summary>
        /// Scratch buffer that every Convert call overwrites; it holds only the last parsed line.
        /// </summary>
        private string[] parts;
        private Snake snake;

        //定义构造函数接收一个贪食蛇的类
        public SnakeIO(Snake s)
        {
            snake = s;
        }

        public void LoadSnake(string fileName)
        {
            snake.StartGame();
            //读取文件
            using (FileStream stream = new FileStream(fileName, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                {
                    string str = "";
                    //第一行取定蛇前进的方向，枚举类型
                    str = reader.ReadLine();
                    // Enum.Parse matches the enum name that SaveSnake writes, such as "Left"; an
                    // unknown or empty line throws.
                    snake.Direction = (Direction)Enum.Parse(typeof(Direction), str);
                    //第2行是赋值给靶子
                    snake.Target = Convert(reader.ReadLine());
                    //其它就是蛇的身体
                    int index = 1;//定义一个序号
                    while (!reader.EndOfStream)
                    {
                        str = reader.ReadLine();
                        var p = Convert(str);
                        //设置坐标对应的label控件状态
                        snake.lbls[p.X][p.Y].Index = index;
                        snake.lbls[p.X][p.Y].Image = Properties.Resources.snake;
                        snake.Body.Add(p);
                        index++;
                    }
                }
            }
        }

        public void LoadTaget(string fileName)
        {
            snake.StartGame();
            snake.OneNewSnake();
            //读取文件
            using (FileStream stream = new FileStream(fileName, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                {
                    string str = "";
                    while (!reader.EndOfStream)
                    {
                        str = reader.ReadLine();
                        var p = Convert(str);
                        // Points are appended to targets in file order; nothing here removes
                        // existing entries.
                        snake.targets.Add(p);
                    }
                }
            }
            // Set only after every line has been read; an exception while reading leaves it
            // unchanged.
            snake.GameState.IsShowAgain = true;
        }

        public void SaveSnake(string fileName)
        {
            //使用using语句快捷打开释放流
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(stream, Encoding.Default))
                {
                    sw.WriteLine(snake.Direction);//第一行先写入向前方向
                    sw.WriteLine(snake.Target.X.ToString() + "," + snake.Target.Y.ToString());//第二行，写入靶子坐标(逗号分隔str="1,2")
                    snake.Body.ForEach(p =>
                    {
                        sw.WriteLine(p.X.ToString() + "," + p.Y.ToString());//用"x,y"配置point坐标结构
                    });
                }
            }
        }
        public void SaveTaget(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(stream, Encoding.Default))
                {
                    snake.targets.ForEach(p =>
                    {
                        sw.WriteLine(p.X.ToString() + "," + p.Y.ToString());//用"x,y"配置point坐标结构
                    });
                }
            }
        }

        //定义一个方法，将字符串转成坐标
        private Point Convert(string str)
        {
            // "3,7" splits to ["3","7"] and gives Point(3,7); parts after the second are ignored,
            // and a line without a comma or with non-numeric text throws.
            parts = str.Split(',');
            return new Point
            {
                X = int.Parse(parts[0]),
                Y = int.Parse(parts[1])
            };
        }
    }
}
