/*
 * Shows a read-only, auto-scrolling text box on the page and exposes Append, so other code can add
 * one line of text at a time.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hk4eGm.UI.Pages;

public sealed class LogPage : UserControl
{
    private readonly TextBox _box;
    public LogPage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        _box = new TextBox { Width = 1283, Height = 900, IsReadOnly = true, AcceptsReturn = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, FontFamily = new System.Windows.Media.FontFamily("Consolas"), FontSize = 13, Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(57, 57, 57)), Foreground = Ui.TextBrush, BorderThickness = new Thickness(0), Padding = new Thickness(8) };
        Canvas.SetLeft(_box, 24); Canvas.SetTop(_box, 8); root.Children.Add(_box);
    }

    /// <summary>
    /// Each call adds the line followed by Environment.NewLine, and the text is never trimmed. As
    /// with any WPF control, this must run on the thread that owns the box.
    /// </summary>
    public void Append(string line)
    {
        _box.AppendText(line + Environment.NewLine);
    }
}
