/*
 * Builds a page with a monster section and a gadget section. Each pairs an ID list drawn from
 * ctx.Data with numeric inputs and a button that formats a command string and hands it to
 * ctx.Exec. A separate button sends a fixed kill command. The ID is always taken from the selected
 * label text before the first space, so labels must begin with the ID.
 */
using System.Windows;
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

public sealed class GeneratePage : UserControl
{
    public GeneratePage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        Ui.Card(root, 84, 40, 1302, 165);
        Ui.Card(root, 84, 200, 1302, 110);
        Ui.Label(root, "🐺", 96, 92, 20, false, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(128, 185, 238)));
        Ui.Label(root, "怪物", 94, 124, 20, bold: true);
        Ui.Combo(root, 149, 55, 80, 32, ctx.Data.Monster.Categories);
        // Search is called once at construction with an empty query and 300. The list holds the
        // Label of each result, so it does not refresh later.
        var mon = Ui.Combo(root, 239, 55, 330, 32, ctx.Data.Monster.Search("", 300).Select(e => e.Label), "怪物ID");
        var lvl = Ui.Slider(root, 199, 108, 400, 24, 1, 100, 90);
        var cnt = Ui.Slider(root, 199, 158, 400, 24, 1, 100, 1);
        Ui.Label(root, "等级 :", 151, 103, 14);
        Ui.Label(root, "数量 :", 151, 153, 14);
        Ui.Button(root, "生成", 1279, 60, 70, 32, (_, _) =>
        {
            // When no item is selected, SelectedItem is not a string and nothing is sent.
            if (mon.SelectedItem is not string s) return;
            // The ID is the label text before the first space, then the count and the level. For
            // example, label "2001 x" with count 3 and level 90 sends "monster 2001 3 90".
            ctx.Exec($"monster {s.Split(' ')[0]} {(int)cnt.Value} {(int)lvl.Value}");
        }, isPrimary: true);
        // Sends a fixed string that does not depend on any selection or slider value.
        Ui.Button(root, "杀死", 1279, 102, 70, 32, (_, _) => ctx.Exec("kill monster all"), danger: true);

        Ui.Label(root, "✦", 96, 233, 20, false, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(128, 185, 238)));
        Ui.Label(root, "实体", 94, 261, 20, bold: true);
        Ui.Combo(root, 149, 217, 80, 32, ctx.Data.Gadget.Categories);
        var gad = Ui.Combo(root, 239, 217, 475, 32, ctx.Data.Gadget.Search("", 300).Select(e => e.Label), "实体ID");
        var gcnt = Ui.Field(root, 195, 267, 80, 30, "数量", "1");
        Ui.Label(root, "数量 :", 149, 265, 14);
        Ui.Button(root, "生成", 819, 264, 70, 32, (_, _) =>
        {
            if (gad.SelectedItem is not string s) return;
            // A count that does not parse as an integer, including an empty field, falls back to
            // 1, so "abc" with ID 70 sends "gadget 70 1". A parsed zero or negative number is
            // passed through unchanged.
            ctx.Exec($"gadget {s.Split(' ')[0]} {(int.TryParse(gcnt.Text, out var n) ? n : 1)}");
        }, isPrimary: true);
    }
}
