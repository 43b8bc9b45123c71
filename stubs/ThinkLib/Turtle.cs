// Stand-in for the ThinkLib turtle-graphics library, which no package registry serves. Written from
// the calls of MainWindow and RecognizeCode, with only the members that they use: a turtle that
// draws lines on a WPF Canvas.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace ThinkLib
{
    public class Turtle
    {
        private readonly Canvas playground;

        /// <summary>
        /// Heading in degrees on the screen: 0 is to the right, growing clockwise (y points down).
        /// </summary>
        private double heading = 0.0;

        private Image appearance;

        public Turtle(Canvas playground, double x, double y)
        {
            this.playground = playground;
            this.Position = new Point(x, y);
            this.LineBrush = Brushes.Black;
            this.BrushDown = true;
        }

        public Point Home { get; set; }

        public Point Position { get; private set; }

        public Brush LineBrush { get; set; }

        public bool BrushDown { get; set; }

        public int DelayMillisecs { get; set; }

        /// <summary>
        /// Moves to p without drawing.
        /// </summary>
        public void WarpTo(Point p)
        {
            this.Position = p;
            Place();
        }

        public void Forward(double distance)
        {
            double rad = this.heading * Math.PI / 180.0;
            Point to = new Point(this.Position.X + distance * Math.Cos(rad), this.Position.Y + distance * Math.Sin(rad));
            if (this.BrushDown)
            {
                this.playground.Children.Add(new Line { X1 = this.Position.X, Y1 = this.Position.Y, X2 = to.X, Y2 = to.Y, Stroke = this.LineBrush, StrokeThickness = 1.0 });
            }
            this.Position = to;
            Place();
            Wait();
        }

        /// <summary>
        /// Turns anticlockwise on the screen.
        /// </summary>
        public void Left(double degrees)
        {
            Right(-degrees);
        }

        /// <summary>
        /// Turns clockwise on the screen.
        /// </summary>
        public void Right(double degrees)
        {
            this.heading += degrees;
            Place();
            Wait();
        }

        /// <summary>
        /// Shows the turtle as image, centred on its position and turned with its heading (the
        /// picture looks up).
        /// </summary>
        public void SetAppearance(ImageSource image, double width, double height)
        {
            if (this.appearance == null)
            {
                this.appearance = new Image();
                Panel.SetZIndex(this.appearance, 1);
                this.playground.Children.Add(this.appearance);
            }
            this.appearance.Source = image;
            this.appearance.Width = width;
            this.appearance.Height = height;
            Place();
        }

        private void Place()
        {
            if (this.appearance == null)
            {
                return;
            }
            Canvas.SetLeft(this.appearance, this.Position.X - this.appearance.Width / 2.0);
            Canvas.SetTop(this.appearance, this.Position.Y - this.appearance.Height / 2.0);
            this.appearance.RenderTransform = new RotateTransform(this.heading + 90.0, this.appearance.Width / 2.0, this.appearance.Height / 2.0);
        }

        /// <summary>
        /// Waits DelayMillisecs in a nested dispatcher frame, so the window keeps drawing and
        /// handling clicks (Reset) meanwhile.
        /// </summary>
        private void Wait()
        {
            if (this.DelayMillisecs <= 0)
            {
                return;
            }
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(this.DelayMillisecs) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                frame.Continue = false;
            };
            timer.Start();
            Dispatcher.PushFrame(frame);
        }
    }
}
