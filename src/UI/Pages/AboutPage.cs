/*
 * Builds the About page entirely from fixed text strings, each passed to Ui.Label with literal
 * numeric arguments. Some calls add bold: true or Ui.DimBrush to set the headings and notes apart.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hk4eGm.UI.Pages;

public sealed class AboutPage : UserControl
{
    /// <summary>
    /// ctx is accepted but never read here. The page holds only static text with no handlers, so
    /// nothing on it changes after construction.
    /// </summary>
    public AboutPage(PageContext ctx)
    {
        var root = Ui.NewCanvas(); Content = root;
        Ui.Label(root, "这是一个适用于 HK4E 5.0 及以下版本的多功能工具", 243, 69, 14);
        Ui.Label(root, "当前版本：v2.0.0 · C# / WPF 复刻", 369, 104, 14);
        Ui.Label(root, "QQ : 100000000 - example-dev", 243, 133, 14);
        Ui.Label(root, "说明", 124, 275, 15, bold: true);
        Ui.Label(root, "本工具的所有功能均测试正常，若执行失败或无响应等，可参考'日志'中的消息自行解决", 89, 322, 13, false, Ui.DimBrush);
        Ui.Label(root, "没精力做软件健壮性的保障，若出现各种各样奇怪的BUG，可尝试重启软件、删除配置文件、重新下载等操作", 89, 361, 13, false, Ui.DimBrush);
        Ui.Label(root, "不知道怎么配置相关连接参数（IP、端口等）、无法连通服务器之类的问题别来找我", 89, 400, 13, false, Ui.DimBrush);
        Ui.Label(root, "更新日志", 124, 447, 15, bold: true);
        Ui.Label(root, "2024.09.20更新 - v2.0.1（原版）", 103, 504, 14);
        Ui.Label(root, "2026.11.17 - C# / WPF 复刻版 v2.0.0", 103, 562, 14);
    }
}
