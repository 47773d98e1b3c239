/*
 * Records unhandled exceptions from any thread to crash.log next to the executable, and also shows
 * UI-thread exceptions in a message box before marking them handled.
 */
using System;
using System.Windows;

namespace Hk4eGm;

/// <summary>应用程序。</summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // 全局异常捕获，写入 crash.log
        AppDomain.CurrentDomain.UnhandledException += (_, args) => Dump(args.ExceptionObject as Exception);
        DispatcherUnhandledException += (_, args) =>
        {
            Dump(args.Exception);
            MessageBox.Show(args.Exception.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            // Marking the exception handled keeps the application running after a UI-thread
            // exception.
            args.Handled = true;
        };
    }

    private static void Dump(Exception? ex)
    {
        try { System.IO.File.AppendAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "crash.log"), $"[{DateTime.Now:HH:mm:ss}] {ex}\n\n"); }
        catch { }
    }
}
