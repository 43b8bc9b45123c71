/*
 * Gives a borderless WPF window resizing and dragging. Each edge or corner Rectangle is found by
 * its Name and maps to a direction that is added to SC_SIZE in a WM_SYSCOMMAND message, which
 * leaves the resize loop to the system. The same names pick a matching cursor on hover, and
 * resetCursor brings the arrow back. The window's handle is read on each resize, so the window
 * must already be shown.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;

namespace DormeFen
{
    /// <summary>
    /// Resizes and drags a borderless window from the edge rectangles of MainWindow.xaml.
    /// </summary>
    public class WindowResizer
    {
        private const int WM_SYSCOMMAND = 0x112;

        private const int SC_SIZE = 0xF000;

        private Window activeWin;

        public WindowResizer(Window activeW)
        {
            this.activeWin = activeW;
        }

        /// <summary>
        /// The direction that SC_SIZE takes for each edge, named as its rectangle.
        /// </summary>
        private static int Direction(string name)
        {
            // The values 1 to 8 follow the order left, right, top, top-left, top-right, bottom,
            // bottom-left, bottom-right; for example, "bottomRight" gives 0xF000 + 8 = 0xF008.
            switch (name)
            {
                case "left": return 1;
                case "right": return 2;
                case "top": return 3;
                case "topLeft": return 4;
                case "topRight": return 5;
                case "bottom": return 6;
                case "bottomLeft": return 7;
                case "bottomRight": return 8;
                // An unknown name gives 0, which resizeWindow treats as no edge.
                default: return 0;
            }
        }

        public void resizeWindow(object sender)
        {
            // A sender that is not a Rectangle throws InvalidCastException here.
            int direction = Direction(((Rectangle)sender).Name);
            if (direction != 0)
            {
                MainWindow.SendMessage(new WindowInteropHelper(this.activeWin).Handle, WM_SYSCOMMAND, SC_SIZE + direction, 0);
            }
        }

        public void displayResizeCursor(object sender)
        {
            // Names outside these cases leave the current cursor unchanged.
            switch (((Rectangle)sender).Name)
            {
                case "top":
                case "bottom":
                    this.activeWin.Cursor = Cursors.SizeNS;
                    break;
                case "left":
                case "right":
                    this.activeWin.Cursor = Cursors.SizeWE;
                    break;
                case "topLeft":
                case "bottomRight":
                    this.activeWin.Cursor = Cursors.SizeNWSE;
                    break;
                case "topRight":
                case "bottomLeft":
                    this.activeWin.Cursor = Cursors.SizeNESW;
                    break;
            }
        }

        public void resetCursor()
        {
            this.activeWin.Cursor = Cursors.Arrow;
        }

        public void dragWindow()
        {
            // DragMove works only while the left mouse button is down; otherwise it throws
            // InvalidOperationException.
            this.activeWin.DragMove();
        }
    }
}
