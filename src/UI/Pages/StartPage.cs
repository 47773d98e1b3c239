/*
 * Builds a launch page with four configurable file paths, each with its own launch button, plus
 * controls that run vmrun against a chosen .vmx file. Paths are read from the 快捷启动 config section.
 * Double-clicking a path field opens a file dialog and saves the choice at once. Typed edits, and
 * both VM fields, are used as shown but never saved.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Hk4eGm.UI.Pages;

public sealed class StartPage : UserControl
{
    public StartPage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        var rows = new[] { ("游戏", 55, "游戏路径"), ("模组", 117, "模组路径"), ("插件", 179, "插件路径"), ("其它", 241, "其它路径") };
        // Each loop pass captures its own path box and key, so every handler updates only its own
        // row.
        foreach (var (label, y, key) in rows)
        {
            Ui.Label(root, label, 109, y - 6, 14);
            var path = Ui.Field(root, 179, y, 470, 30, "双击输入框以选择文件", ctx.Config.Get("快捷启动", key, ""));
            path.MouseDoubleClick += (_, _) =>
            {
                var dialog = new Microsoft.Win32.OpenFileDialog();
                // Cancelling the dialog leaves both the field and the config untouched.
                if (dialog.ShowDialog() != true) return;
                path.Text = dialog.FileName;
                ctx.Config.Set("快捷启动", key, dialog.FileName);
                ctx.Config.Save();
            };
            Ui.Button(root, "启动", 1304, y, 70, 32, (_, _) => Launch(ctx, path.Text));
        }
        Ui.Label(root, "虚拟机", 99, 337, 14);
        var vmrun = Ui.Field(root, 179, 310, 470, 30, "vmrun.exe 路径", ctx.Config.Get("快捷启动", "vmrun路径", ""));
        var vmx = Ui.Field(root, 179, 375, 470, 30, "虚拟机 .vmx 路径", ctx.Config.Get("快捷启动", "虚拟机路径", ""));
        Ui.Button(root, "开机", 1304, 298, 70, 32, (_, _) => Vm(ctx, vmrun.Text, vmx.Text, "start"), isPrimary: true);
        Ui.Button(root, "关机", 1304, 340, 70, 32, (_, _) => Vm(ctx, vmrun.Text, vmx.Text, "stop"));
        Ui.Button(root, "备份", 1304, 382, 70, 32, (_, _) => Vm(ctx, vmrun.Text, vmx.Text, "snapshot"));
        Ui.Label(root, "建议不要禁用VMware的开机自启，否则需要手动开启VMware后才能使用", 504, 442, 12, false, Ui.FaintBrush);
        Ui.Label(root, "路径尽量不要有中文，当然有中文或许也能执行，不保证", 559, 490, 12, false, Ui.FaintBrush);
    }

    private static void Launch(PageContext ctx, string path)
    {
        // Existence is checked first, so a missing or empty path gives a toast instead of an
        // exception. Exceptions from Process.Start are caught and logged.
        if (!File.Exists(path)) { ctx.Toast("文件不存在：" + path); return; }
        try { Process.Start(new ProcessStartInfo(path) { UseShellExecute = true }); ctx.Log("启动成功：" + path); }
        catch (Exception e) { ctx.Log("启动失败：" + e.Message); }
    }

    private static void Vm(PageContext ctx, string vmrun, string vmx, string action)
    {
        if (!File.Exists(vmrun) || !File.Exists(vmx)) { ctx.Toast("请先配置 vmrun 和 vmx 路径"); return; }
        // The .vmx path is quoted in the arguments. Any action other than start or stop falls
        // through to the snapshot form, so "snapshot" gives: snapshot "<vmx>" clone-snapshot.
        var arguments = action switch { "start" => "start \"" + vmx + "\" nogui", "stop" => "stop \"" + vmx + "\" soft", _ => "snapshot \"" + vmx + "\" clone-snapshot" };
        Process.Start(new ProcessStartInfo(vmrun, arguments) { UseShellExecute = false, CreateNoWindow = true });
        // This is logged once vmrun has been started, not when it finishes, so it does not confirm
        // the VM action succeeded.
        ctx.Log("vmrun " + action + " 已执行");
    }
}
