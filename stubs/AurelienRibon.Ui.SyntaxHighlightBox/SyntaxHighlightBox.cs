// Stand-in for the AurelienRibon.Ui.SyntaxHighlightBox library, which no package registry serves.
// Written from the calls of MainWindow, with only the members that it uses: a TextBox that paints
// its text in the colours of its highlighter.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AurelienRibon.Ui.SyntaxHighlightBox
{
    /// <summary>
    /// Colours a formatted copy of the box's text.
    /// </summary>
    public interface IHighlighter
    {
        void Highlight(FormattedText text);
    }

    public class HighlighterManager
    {
        public static HighlighterManager Instance { get; } = new HighlighterManager();

        public IDictionary<string, IHighlighter> Highlighters { get; } = new Dictionary<string, IHighlighter>
        {
            { "PS", new PsHighlighter() }
        };
    }

    /// <summary>
    /// The script language of the turtle: commands, %variables and numbers.
    /// </summary>
    internal class PsHighlighter : IHighlighter
    {
        private static readonly Regex commands = new Regex(@"\b(posun|vlevo|vpravo|opakuj|kresli|nekresli)\b");
        private static readonly Regex variables = new Regex(@"%\w+");
        private static readonly Regex numbers = new Regex(@"\b\d+(,\d+)?\b");

        public void Highlight(FormattedText text)
        {
            Paint(text, numbers, Brushes.DarkOrange);
            Paint(text, commands, Brushes.Blue);
            Paint(text, variables, Brushes.Purple);
        }

        private static void Paint(FormattedText text, Regex regex, Brush brush)
        {
            foreach (Match match in regex.Matches(text.Text))
            {
                text.SetForegroundBrush(brush, match.Index, match.Length);
            }
        }
    }

    /// <summary>
    /// The TextBox's own text is transparent; OnRender paints it again, coloured, under it.
    /// </summary>
    public class SyntaxHighlightBox : TextBox
    {
        public IHighlighter CurrentHighlighter { get; set; }

        public SyntaxHighlightBox()
        {
            this.AcceptsReturn = true;
            this.AcceptsTab = true;
            this.FontFamily = new FontFamily("Consolas");
            this.Foreground = Brushes.Transparent;
            this.Background = Brushes.Transparent;
            this.CaretBrush = Brushes.Black;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.TextChanged += (s, e) => InvalidateVisual();
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) => InvalidateVisual()));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(this.RenderSize));
            if (this.Text.Length == 0)
            {
                return;
            }
            FormattedText text = new FormattedText(this.Text, CultureInfo.CurrentUICulture, this.FlowDirection,
                new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            if (this.CurrentHighlighter != null)
            {
                this.CurrentHighlighter.Highlight(text);
            }
            // The first character's place already holds the padding and the scroll offset.
            Rect first = GetRectFromCharacterIndex(0);
            if (first.IsEmpty)
            {
                return;
            }
            drawingContext.PushClip(new RectangleGeometry(new Rect(this.RenderSize)));
            drawingContext.DrawText(text, first.TopLeft);
            drawingContext.Pop();
        }
    }
}
