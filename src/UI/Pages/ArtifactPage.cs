/*
 * Builds the custom-artifact form and sends one add request through ctx.Muip. Combo labels begin
 * with an ID and a space, and only that first token is sent. Sub-stats collect in a list that the
 * user edits. The add button checks the picks, copies that list and runs the request in the
 * background, then logs the described result.
 */
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

/// <summary>自定义圣遗物：套装/圣遗物/等级 + 主词条/副词条列表 + 添加。</summary>
public sealed class ArtifactPage : UserControl
{
    public ArtifactPage(PageContext ctx)
    {
        var page = Ui.NewCanvas();
        Content = page;

        Ui.Card(page, 84, 40, 1302, 440);
        Ui.Label(page, "自定义圣遗物", 138, 50, 15, bold: true);

        Ui.Label(page, "套装", 98, 96, 14);
        Ui.Combo(page, 148, 97, 260, 32, ctx.Data.ArtifactCat.Entries.Select(e => e.Label));
        Ui.Label(page, "圣遗物", 754, 96, 14);
        // Only the first 300 artifact entries are listed; the sub-stat combo below is capped the
        // same way.
        var art = Ui.Combo(page, 824, 97, 180, 32, ctx.Data.Artifact.Entries.Take(300).Select(e => e.Label));
        Ui.Label(page, "圣遗物等级", 754, 142, 14);
        var level = Ui.Field(page, 874, 142, 50, 30, "等级", "20");

        Ui.Label(page, "主词条", 98, 142, 14);
        var main = Ui.Combo(page, 168, 142, 240, 32, ctx.Data.ArtifactMain.Entries.Select(e => e.Label));
        Ui.Label(page, "副词条", 98, 187, 14);
        var sub = Ui.Combo(page, 168, 188, 160, 32, ctx.Data.ArtifactSub.Entries.Take(300).Select(e => e.Label));

        var list = Ui.List(page, 89, 235, 478, 150);

        Ui.Label(page, "使用此功能需开启multiserver", 638, 414, 12, color: Ui.FaintBrush);
        Ui.Label(page, "双击列表项可删除副词条", 577, 465, 12, color: Ui.FaintBrush);

        list.MouseDoubleClick += (_, _) =>
        {
            // Removes only the selected entry; a double-click with nothing selected does nothing.
            if (list.SelectedItem != null) list.Items.Remove(list.SelectedItem);
        };
        Ui.Button(page, "添加副词条", 924, 242, 120, 32, (_, _) =>
        {
            // Stores just the ID token, and the same sub-stat can be added more than once.
            if (sub.SelectedItem is string s) list.Items.Add(s.Split(' ')[0]);
        });
        Ui.Button(page, "清空列表", 924, 294, 120, 32, (_, _) => list.Items.Clear());
        Ui.Button(page, "添加圣遗物", 924, 346, 120, 32, (_, _) =>
        {
            if (art.SelectedItem is not string a) { ctx.Toast("请先选择一个圣遗物"); return; }
            if (main.SelectedItem is not string m) { ctx.Toast("请选择一项主词条"); return; }
            // A non-numeric level falls back to 20: "abc" gives 20, while "15" gives 15.
            int lv = int.TryParse(level.Text, out var n) ? n : 20;
            // Copied on the UI thread, so edits to the list after the click do not change the
            // request being sent.
            var subs = list.Items.Cast<string>().ToList();
            ctx.RunBackground(async () =>
            {
                var r = await ctx.Muip.AddArtifactAsync(ctx.Config.Uid, a.Split(' ')[0], lv, m.Split(' ')[0], subs);
                ctx.Log($"添加圣遗物 {a.Split(' ')[0]} → {MuipClient.Describe(r)}");
            });
        }, isPrimary: true);
    }
}
