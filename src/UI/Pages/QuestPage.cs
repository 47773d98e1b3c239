/*
 * Builds a quest page. Picking from a list of up to 400 quest labels fills an ID field, and
 * buttons send accept or finish commands for that ID, or for the parent quest, via ctx.Exec.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hk4eGm.UI.Pages;

public sealed class QuestPage : UserControl
{
    public QuestPage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        Ui.Label(root, "任务", 133, 50, 15, bold: true);
        Ui.Label(root, "若任务列表里没找到想要的任务，可直接输入任务ID，然后点击执行即可", 227, 52, 12, false, Ui.FaintBrush);
        var input = Ui.Field(root, 404, 100, 660, 44, "任务ID");
        var list = Ui.List(root, 89, 163, 1290, 270);
        foreach (var e in ctx.Data.Quest.Entries.Take(400)) list.Items.Add(e.Label);
        // Selecting a row overwrites any typed text with the label text before the first space.
        // The field stays editable afterward.
        list.SelectionChanged += (_, _) => { if (list.SelectedItem is string s) input.Text = s.Split(' ')[0]; };

        Ui.Button(root, "接受父任务", 395, 449, 88, 40, (_, _) => ctx.Exec("accept father"));
        Ui.Button(root, "接受", 571, 449, 54, 40, (_, _) => Exec(ctx, input, "accept"), isPrimary: true);
        Ui.Button(root, "完成父任务", 483, 449, 88, 40, (_, _) => ctx.Exec("finish father"));
        Ui.Button(root, "完成", 625, 449, 54, 40, (_, _) => Exec(ctx, input, "finish"));
        Ui.Label(root, "改任务有风险，操作需谨慎", 885, 460, 12, false, Ui.FaintBrush);
    }

    /// <summary>
    /// Trims the field and rejects empty or whitespace-only input with a toast. For example, " 1001
    /// " with verb "finish" sends "quest 1001 finish".
    /// </summary>
    private static void Exec(PageContext ctx, TextBox input, string verb)
    {
        if (input.Text.Trim().Length == 0) { ctx.Toast("请输入任务ID"); return; }
        ctx.Exec("quest " + input.Text.Trim() + " " + verb);
    }
}
