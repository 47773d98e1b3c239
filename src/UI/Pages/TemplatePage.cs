using System.Windows;
using System.Windows.Controls;

namespace Hk4eGm.UI.Pages;

/// <summary>
/// Command template editor. Its rows exist only in the list bound to the grid's ItemsSource.
/// </summary>
public sealed class TemplatePage : UserControl
{
    private readonly PageContext _ctx;
    private readonly TextBox _name;
    private readonly DataGrid _grid;

    public TemplatePage(PageContext ctx)
    {
        _ctx = ctx;
        var root = Ui.NewCanvas(); Content = root;
        Ui.Label(root, "模板名称：", 298, 37, 14); _name = Ui.Field(root, 388, 42, 250, 28, text: "");
        // AutoGenerateColumns builds one column per CmdRow property, so the property names become
        // the column headers.
        _grid = new DataGrid { Width = 445, Height = 365, AutoGenerateColumns = true, CanUserAddRows = false, Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(57, 57, 57)), RowBackground = System.Windows.Media.Brushes.Transparent, BorderThickness = new Thickness(0), Foreground = Ui.TextBrush, HeadersVisibility = DataGridHeadersVisibility.Column };
                Canvas.SetLeft(_grid, 239); Canvas.SetTop(_grid, 46); root.Children.Add(_grid);
        Ui.Button(root, "删除", 83, 453, 78, 32, (_, _) => { }, secondary: true);
        Ui.Button(root, "新建模板", 166, 453, 106, 32, (_, _) => { _name.Text = ""; _grid.ItemsSource = null; });
        Ui.Button(root, "复制行", 303, 453, 92, 32, (_, _) => { });
        // List<T> raises no change notifications, so ItemsSource is cleared and reassigned to show
        // the added row. After "新建模板" clears the grid, a fresh list is started.
        Ui.Button(root, "添加新指令", 405, 453, 120, 32, (_, _) => { var rows = _grid.ItemsSource as List<CmdRow> ?? new List<CmdRow>(); rows.Add(new CmdRow { 指令名称 = _name.Text, 指令 = "" }); _grid.ItemsSource = null; _grid.ItemsSource = rows; });
        Ui.Button(root, "保存", 565, 453, 78, 32, (_, _) => { }, isPrimary: true);
        Ui.Button(root, "执行", 653, 453, 70, 32, (_, _) => { });
        var sample = new List<CmdRow> { new CmdRow { 指令名称 = "示例", 指令 = "player level 90" } };
        _grid.ItemsSource = sample;
    }

    /// <summary>
    /// The property names double as grid column headers.
    /// </summary>
    public sealed class CmdRow
    {
        public string 指令名称 { get; set; } = "";
        public string 指令 { get; set; } = "";
    }
}
