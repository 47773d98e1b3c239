using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

/// <summary>
/// Command template editor. Its rows live in the list bound to the grid's ItemsSource; 保存 stores them
/// through Templates.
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
        Ui.Button(root, "删除", 83, 453, 78, 32, (_, _) => WithSelected(row => { var rows = Rows(); rows.Remove(row); Show(rows); }), danger: true);
        Ui.Button(root, "新建模板", 166, 453, 106, 32, (_, _) => { _name.Text = ""; _grid.ItemsSource = null; });
        Ui.Button(root, "复制行", 303, 453, 92, 32, (_, _) => WithSelected(row => { var rows = Rows(); rows.Add(new CmdRow { 指令名称 = row.指令名称, 指令 = row.指令 }); Show(rows); }));
        Ui.Button(root, "添加新指令", 405, 453, 120, 32, (_, _) => { var rows = Rows(); rows.Add(new CmdRow { 指令名称 = _name.Text, 指令 = "" }); Show(rows); });
        Ui.Button(root, "保存", 565, 453, 78, 32, (_, _) =>
        {
            Templates.SaveCmd(Rows().Select(r => new Dictionary<string, JsonElement>
            {
                ["指令名称"] = JsonSerializer.SerializeToElement(r.指令名称),
                ["指令"] = JsonSerializer.SerializeToElement(r.指令),
            }).ToList());
            _ctx.Toast("保存成功");
        }, isPrimary: true);
        Ui.Button(root, "执行", 653, 453, 70, 32, (_, _) => WithSelected(row => _ctx.Exec(row.指令)));
        var sample = new List<CmdRow> { new CmdRow { 指令名称 = "示例", 指令 = "player level 90" } };
        // Saved templates replace the sample; the sample shows only while none are saved.
        var saved = Templates.LoadCmd().Select(d => new CmdRow
        {
            指令名称 = d.TryGetValue("指令名称", out var n) ? n.ToString() : "",
            指令 = d.TryGetValue("指令", out var c) ? c.ToString() : "",
        }).ToList();
        _grid.ItemsSource = saved.Count > 0 ? saved : sample;
    }

    /// <summary>
    /// After "新建模板" clears the grid, a fresh list is started.
    /// </summary>
    private List<CmdRow> Rows() => _grid.ItemsSource as List<CmdRow> ?? new List<CmdRow>();

    /// <summary>
    /// A plain list raises no change notifications, so ItemsSource is cleared and reassigned to show
    /// the changed rows.
    /// </summary>
    private void Show(List<CmdRow> rows)
    {
        _grid.ItemsSource = null;
        _grid.ItemsSource = rows;
    }

    private void WithSelected(Action<CmdRow> action)
    {
        if (_grid.SelectedItem is CmdRow row) action(row);
        else _ctx.Toast("请先选择一行");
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
