/*
 * Edits the connection settings kept in ctx.Config under the MUIP section, plus two application
 * toggles, and offers a connection test. Text fields are filled from the config at construction,
 * and their values are written back only when the set button is pressed. Each checkbox, by
 * contrast, writes and saves its own key the moment it is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hk4eGm.UI.Pages;

public sealed class SettingsPage : UserControl
{
    public SettingsPage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        Ui.Label(root, "MUIP", 129, 49, 15, bold: true);
        Ui.Label(root, "host :", 251, 103, 14);
        var host = Ui.Field(root, 297, 105, 165, 30, "IP地址", ctx.Config.Get("MUIP", "IP地址", ""));
        Ui.Label(root, "port :", 806, 103, 14);
        var port = Ui.Field(root, 852, 105, 165, 30, "端口", ctx.Config.Get("MUIP", "端口", ""));
        Ui.Label(root, "region :", 251, 153, 14);
        var region = Ui.Field(root, 312, 155, 150, 30, "区服", ctx.Config.Get("MUIP", "区服", ""));
        Ui.Label(root, "uid :", 806, 153, 14);
        var uid = Ui.Field(root, 844, 155, 173, 30, "玩家UID", ctx.Config.Get("MUIP", "玩家UID", ""));
        // All four values are written before a single Save, so they are persisted together. The
        // text is stored as typed, without validation, and an empty field stores an empty string.
        Ui.Button(root, "设置", 524, 197, 70, 32, (_, _) => { ctx.Config.Set("MUIP", "IP地址", host.Text); ctx.Config.Set("MUIP", "端口", port.Text); ctx.Config.Set("MUIP", "区服", region.Text); ctx.Config.Set("MUIP", "玩家UID", uid.Text); ctx.Config.Save(); ctx.Toast("设置成功"); }, isPrimary: true);
        // Runs the online-count request through RunBackground and logs the returned count. It
        // reads nothing from the fields on this page.
        Ui.Button(root, "测试MUIP连接", 619, 197, 125, 32, (_, _) => ctx.RunBackground(async () => { var n = await ctx.Muip.OnlineCountAsync(); ctx.Log($"当前在线人数：{n}"); }));

        var hints = new (double T, string Txt)[] {
            (264, "请仔细核对\"MUIP\"板块中所有的设置项，连不上MUIP、指令执行失败等情况有90%的可能是你填错了"),
            (302, "host: 服务端的IP地址，可在服务端的终端中输入\"ifconfig\"查看"),
            (345, "port: muipserver的端口号，默认为20011；若进行过修改，可查看 muipserver 的配置文件"),
            (405, "region: 区服号，若不清楚填什么，或是执行指令时报错\"region not match\"，可将该字段留空不填"),
            (448, "uid: 账号的id，进入游戏后，显示在游戏界面的右下角"),
        };
        // Each tuple supplies a vertical position and its text. Every hint shares the same left
        // offset, style and final width argument.
        foreach (var (t, txt) in hints) Ui.Label(root, txt, 88, t, 12, false, Ui.DimBrush, 1200);

        var enableDb = new CheckBox { Content = "启用 MySQL", IsChecked = ctx.Config.MySqlEnabled, Foreground = Ui.TextBrush, FontSize = 13 }; Canvas.SetLeft(enableDb, 28); Canvas.SetTop(enableDb, 513); root.Children.Add(enableDb);
        var enableSsh = new CheckBox { Content = "启用 SSH", IsChecked = ctx.Config.SshEnabled, Foreground = Ui.TextBrush, FontSize = 13 }; Canvas.SetLeft(enableSsh, 180); Canvas.SetTop(enableSsh, 513); root.Children.Add(enableSsh);
        // IsChecked is nullable, so only true maps to "true"; false and null both store "false".
        enableDb.Click += (_, _) => { ctx.Config.Set("应用", "启用MySQL", enableDb.IsChecked == true ? "true" : "false"); ctx.Config.Save(); };
        enableSsh.Click += (_, _) => { ctx.Config.Set("应用", "启用SSH", enableSsh.IsChecked == true ? "true" : "false"); ctx.Config.Save(); };
    }
}
