/*
 * Runs the main window. It creates the configuration, data and connection services once, builds a
 * left navigation column and one page per key, and swaps the chosen page into PageHost. Every page
 * gets a PageContext that reads those services back from the window, so all pages share the same
 * instances. Logging, background work and command execution all go through the window, which
 * marshals results back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hk4eGm.Services;
using Hk4eGm.UI;
using Hk4eGm.UI.Pages;

namespace Hk4eGm;

/// <summary>
/// 主窗口。
/// 左侧导航栏 + 右侧内容区，12 个功能页。
/// </summary>
public partial class MainWindow : Window
{
    public AppConfig Config { get; }
    public DataStore Data { get; }
    public MuipClient Muip { get; }
    public SshService Ssh { get; }
    public MySqlService Db { get; }

    /// <summary>
    /// Maps each page key to its page instance. Navigation handlers look the key up only at click
    /// time, so a nav entry whose key has no page does nothing.
    /// </summary>
    private readonly Dictionary<string, FrameworkElement> _pages = new();
    private readonly List<(string Key, StackPanel Panel)> _nav = new();
    private readonly ObservableCollection<string> _log = new();

    public MainWindow()
    {
        InitializeComponent();
        Config = new AppConfig();
        Data = new DataStore();
        Muip = new MuipClient(Config);
        Ssh = new SshService(Config);
        Db = new MySqlService(Config);

        // BuildNav can run before BuildPages because clicks resolve pages later. ShowPage must
        // follow BuildPages, or its lookup fails and no page is shown.
        BuildNav();
        BuildPages();
        ShowPage("item");

        // AddLog only stores the line in _log; unlike Log, it does not push the startup line to
        // the log page.
        AddLog("hk4e-GM C# 复刻版启动 · 配置 " + AppConfig.ConfigPath);
    }

    // ------------------------------------------------------------------
    // 导航栏 —— 左侧栏（60 高，图标+文字）
    // ------------------------------------------------------------------
    private void BuildNav()
    {
        (string Key, string Text, string Glyph)[] items =
        {
            ("item", "物品", "\uE7B8"), ("weapon", "武器", "\uE7FC"), ("avatar", "角色", "\uE77B"),
            ("artifact", "圣遗物", "\uE735"), ("generate", "生成", "\uE8B7"), ("quest", "任务", "\uE8A5"),
            ("misc", "其它", "\uE71D"), ("template", "模板", "\uE8FD"), ("start", "应用", "\uE71D"),
            ("log", "日志", "\uE7C3"), ("about", "关于", "\uE946"),
        };
        foreach (var (key, text, glyph) in items)
            AddNavItem(key, text, glyph);
        AddNavItem("settings", "设置", "\uE713");
        // 底部空白
        NavPanel.Children.Add(new Border { Height = 4 });
    }

    private void AddNavItem(string key, string text, string glyph)
    {
        var panel = new StackPanel { Height = 60, Cursor = System.Windows.Input.Cursors.Hand, Background = Brushes.Transparent };
        var icon = new TextBlock { Text = glyph, FontFamily = new FontFamily("Segoe MDL2 Assets"), FontSize = 16, Foreground = new SolidColorBrush(Color.FromRgb(199, 199, 199)), HorizontalAlignment = System.Windows.HorizontalAlignment.Center, Margin = new Thickness(0, 6, 0, 0) };
        var label = new TextBlock { Text = text, FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, Foreground = new SolidColorBrush(Color.FromRgb(199, 199, 199)), Margin = new Thickness(0, 4, 0, 0) };
        panel.Children.Add(icon);
        panel.Children.Add(label);
        panel.MouseLeftButtonUp += (_, _) => ShowPage(key);
        // Hover uses a lighter grey (40) than the active fill (37). Both hover handlers skip the
        // active entry so its highlight survives the pointer passing over it.
        panel.MouseEnter += (_, _) => { if (!IsPageActive(key)) panel.Background = new SolidColorBrush(Color.FromRgb(40, 40, 40)); };
        panel.MouseLeave += (_, _) => { if (!IsPageActive(key)) panel.Background = Brushes.Transparent; };
        NavPanel.Children.Add(panel);
        _nav.Add((key, panel));
    }

    /// <summary>
    /// An entry counts as active only when the host currently shows this exact page instance,
    /// compared by reference.
    /// </summary>
    private bool IsPageActive(string key) => _pages.TryGetValue(key, out var p) && PageHost.Content == p;

    private void ShowPage(string key)
    {
        if (!_pages.TryGetValue(key, out var page)) return;
        PageHost.Content = page;
        // 高亮当前导航
        foreach (var (k, panel) in _nav)
        {
            bool active = k == key;
            // Every entry is rewritten on each switch, which also clears any hover colour left on
            // the entry being activated.
            panel.Background = active ? new SolidColorBrush(Color.FromRgb(37, 37, 37)) : Brushes.Transparent;
            foreach (var child in panel.Children.OfType<TextBlock>())
                child.Foreground = new SolidColorBrush(active ? Color.FromRgb(128, 185, 238) : Color.FromRgb(199, 199, 199));
        }
    }

    private void BuildPages()
    {
        var ctx = new PageContext(this);
        _pages["item"] = new ItemPage(ctx);
        _pages["weapon"] = new WeaponPage(ctx);
        _pages["avatar"] = new AvatarPage(ctx);
        _pages["artifact"] = new ArtifactPage(ctx);
        _pages["generate"] = new GeneratePage(ctx);
        _pages["quest"] = new QuestPage(ctx);
        _pages["misc"] = new MiscPage(ctx);
        _pages["template"] = new TemplatePage(ctx);
        _pages["start"] = new StartPage(ctx);
        _pages["log"] = new LogPage(ctx);
        _pages["about"] = new AboutPage(ctx);
        _pages["settings"] = new SettingsPage(ctx);
    }

    // ------------------------------------------------------------------
    // 日志
    // ------------------------------------------------------------------
    public void Log(string message)
    {
        // Background work logs too, and only the UI thread may touch _log and the log page.
        if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(() => Log(message)); return; }
        // Each message goes to two places: the timestamped _log list and, if the "log" page exists
        // and is a LogPage, that page's own display.
        AddLog(message);
        if (_pages.TryGetValue("log", out var p) && p is LogPage lp) lp.Append(message);
    }

    private void AddLog(string message)
    {
        _log.Add($"{DateTime.Now:HH:mm:ss}  {message}");
    }

    public void Toast(string message) => Log(message);

    // ------------------------------------------------------------------
    // 后台任务
    // ------------------------------------------------------------------
    public void RunBackground(Func<Task> work, Action<Exception?>? done = null)
    {
        // The task is discarded, so callers learn the outcome only through done. Exceptions from
        // work are caught here, their message is logged, and the exception is passed on to done.
        _ = Task.Run(async () =>
        {
            Exception? error = null;
            try { await work(); }
            catch (Exception ex) { error = ex; Log(ex.Message); }
            // done runs on the UI thread with null on success or the caught exception on failure;
            // it is skipped when no callback was given.
            Dispatcher.Invoke(() => done?.Invoke(error));
        });
    }

    /// <summary>异步执行 GM 指令（项目核心）。</summary>
    public void Exec(string command, string? uid = null)
    {
        // Blank or whitespace-only commands are rejected before any background work starts.
        if (string.IsNullOrWhiteSpace(command)) { Toast("指令为空"); return; }
        Log("执行：" + command);
        RunBackground(async () =>
        {
            // If ExecAsync throws, RunBackground logs the message and the connectivity entry below
            // is left unchanged.
            var res = await Muip.ExecAsync(command, uid);
            Dispatcher.Invoke(() =>
            {
                Log("→ " + (res.Message.Length > 0 ? res.Message : "succ"));
                // Stores the outcome of the latest command under the MUIP section as the text true
                // or false, taken from res.Ok; an empty reply message is logged as succ.
                Config.Set("MUIP", "是否连通", res.Ok ? "true" : "false");
            });
        });
    }
}

/// <summary>
/// Gives pages access to the window. Each service property reads the window's property on every
/// access instead of keeping its own reference.
/// </summary>
public sealed class PageContext
{
    public MainWindow Window { get; }
    public AppConfig Config => Window.Config;
    public DataStore Data => Window.Data;
    public MuipClient Muip => Window.Muip;
    public SshService Ssh => Window.Ssh;
    public MySqlService Db => Window.Db;
    public PageContext(MainWindow window) => Window = window;
    public void Log(string message) => Window.Log(message);
    public void Toast(string message) => Window.Toast(message);
    /// <summary>
    /// This overload forwards no uid, so commands sent from pages always reach MainWindow.Exec with
    /// a null uid.
    /// </summary>
    public void Exec(string command) => Window.Exec(command);
    public void RunBackground(Func<Task> work, Action<Exception?>? done = null) => Window.RunBackground(work, done);
}
