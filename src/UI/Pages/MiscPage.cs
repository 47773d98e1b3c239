/*
 * Builds a page of one-click server commands: free text, dungeon entry, weather, teleport
 * coordinates, weekly boss spawns and account maintenance. Each command is handed to ctx.Exec as a
 * formatted string. The online-count button works differently: it runs through ctx.RunBackground,
 * awaits ctx.Muip.OnlineCountAsync and writes the result with ctx.Log.
 */
using System.Windows;
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

public sealed class MiscPage : UserControl
{
    public MiscPage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        var free = Ui.Field(root, 544, 55, 400, 30, "例:item add 201 1"); Ui.Label(root, "自定义指令", 89, 49, 14);
        // The field text is sent exactly as typed, even when it is empty.
        Ui.Button(root, "执行", 1304, 52, 70, 32, (_, _) => ctx.Exec(free.Text), isPrimary: true);
        // Only the first 300 dungeon entries are offered. The ID sent is the label text before the
        // first space.
        var dungeon = Ui.Combo(root, 544, 117, 400, 32, ctx.Data.Dungeon.Entries.Take(300).Select(e => e.Label)); Ui.Label(root, "进入副本", 99, 111, 14);
        Ui.Button(root, "执行", 1304, 114, 70, 32, (_, _) => { if (dungeon.SelectedItem is string s) ctx.Exec("dungeon " + s.Split(' ')[0]); });
        var weather = Ui.Combo(root, 544, 179, 400, 32, new object[] { "sun", "hot", "heat", "cloud", "rain", "thunder", "storm", "lightning", "snow", "freeze", "frost", "ice", "mist", "fog", "desert" }); Ui.Label(root, "天气", 119, 173, 14);
        // With no weather selected, SelectedItem is null, and the interpolation yields "weather "
        // with nothing after it.
        Ui.Button(root, "执行", 1304, 176, 70, 32, (_, _) => ctx.Exec($"weather {weather.SelectedItem}"));

        Ui.Label(root, "解锁锚点", 99, 235, 14);
        Ui.Combo(root, 369, 241, 90, 30, new object[] { "蒙德", "璃月", "稻妻", "须弥", "枫丹" });
        Ui.Label(root, "传送", 760, 235, 14);
        var x = Ui.Field(root, 825, 241, 146, 30, "x"); var y = Ui.Field(root, 981, 241, 146, 30, "y"); var z = Ui.Field(root, 1138, 241, 146, 30, "z");
        // All three fields must parse as doubles in the current culture, or nothing is sent and a
        // toast appears. For example, 1.5, 200 and -30 send "goto 1.5 200 -30", formatted back in
        // the same culture.
        Ui.Button(root, "执行", 1304, 238, 70, 32, (_, _) => { if (double.TryParse(x.Text, out var a) && double.TryParse(y.Text, out var b) && double.TryParse(z.Text, out var c)) ctx.Exec($"goto {a} {b} {c}"); else ctx.Toast("坐标有误!"); });
        Ui.Label(root, "周本", 119, 297, 14);
        (string Name, double Left, double Width, string Id)[] rows = { ("风魔龙", 554, 74, "29010101"), ("公子", 638, 60, "29030101"), ("若陀龙王", 708, 88, "29040101"), ("女士", 806, 60, "29050101"), ("雷电将军", 876, 88, "29060101"), ("散兵", 974, 60, "29070101") };
        // The deconstruction gives each button its own id, so a click sends "monster <id> 1" for
        // that row's boss only.
        foreach (var (name, left, width, id) in rows) Ui.Button(root, name, left, 300, width, 32, (_, _) => ctx.Exec($"monster {id} 1"));
        Ui.Button(root, "清除口袋锚点", 78, 352, 116, 40, (_, _) => ctx.Exec("clear anchor"), danger: true);
        // The count is logged only after the awaited request returns, inside the delegate passed
        // to RunBackground.
        Ui.Button(root, "查询在线人数", 204, 352, 116, 40, (_, _) => ctx.RunBackground(async () => { var n = await ctx.Muip.OnlineCountAsync(); ctx.Log($"当前在线人数：{n}"); }));
        Ui.Button(root, "解锁全部功能", 330, 352, 116, 40, (_, _) => ctx.Exec("openstate all 1"));
        Ui.Button(root, "清除账号数据", 456, 352, 116, 40, (_, _) => ctx.Exec("clear all"), danger: true);
        Ui.Button(root, "清除账号任务进度", 582, 352, 144, 40, (_, _) => ctx.Exec("clear quest"), danger: true);
    }
}
