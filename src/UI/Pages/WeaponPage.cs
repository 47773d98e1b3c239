/*
 * Builds the weapon page, where the picker and ID box set _weaponId and the level and break
 * sliders send their commands directly. The per-weapon buttons go through Send, which refuses an
 * empty ID. Batch asks for confirmation and copies every weapon ID. It then sends one command per
 * ID in the background and logs how many succeeded.
 */
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

/// <summary>武器：选分类 + 搜索 ID + 等级/突破/精炼 + 添加/掉落/删除 + 批量添加/删除所有武器。</summary>
public sealed class WeaponPage : UserControl
{
    readonly PageContext _ctx;
    readonly TextBox _id;
    string _weaponId = "";

    public WeaponPage(PageContext ctx)
    {
        _ctx = ctx;
        var page = Ui.NewCanvas();
        Content = page;

        Ui.Card(page, 84, 40, 1302, 200);
        Ui.Label(page, "⚔", 96, 110, 22, color: new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(128, 185, 238)));
        Ui.Label(page, "武器", 99, 137, 20, bold: true);

        Ui.Combo(page, 169, 57, 80, 32, ctx.Data.Weapon.Categories);
        // Nothing is preselected, so what the picker shows always matches _weaponId.
        var picker = Ui.Combo(page, 269, 57, 300, 32, ctx.Data.Weapon.Search("", 300).Select(e => e.Label), hint: "武器ID", selected: -1);
        picker.SelectionChanged += (_, _) =>
        {
            if (picker.SelectedItem is string s) { _weaponId = s.Split(' ')[0]; _id.Text = _weaponId; }
        };
        _id = Ui.Field(page, 590, 57, 90, 28, "ID", "");
        // The picker fills this box, and an ID typed into it is used the same way.
        _id.TextChanged += (_, _) => _weaponId = _id.Text.Trim();

        // 属性
        var lvl = Ui.Slider(page, 243, 98, 290, 24, 1, 90, 90);
        Ui.Label(page, "武器等级 :", 169, 99, 14);
        var brk = Ui.Slider(page, 243, 138, 290, 24, 0, 6, 6);
        Ui.Label(page, "突破等级 :", 169, 139, 14);
        Ui.Slider(page, 243, 178, 360, 24, 1, 5, 1);
        Ui.Label(page, "精炼等级 :", 169, 179, 14);

        // Level and break go straight to Exec without a weapon ID, so they work with nothing
        // picked.
        Ui.Button(page, "设置", 543, 94, 60, 30, (_, _) => _ctx.Exec($"weapon level {(int)lvl.Value}"));
        Ui.Button(page, "设置", 543, 134, 60, 30, (_, _) => _ctx.Exec($"weapon break {(int)brk.Value}"));

        // These three go through Send and carry _weaponId; 掉落 always uses a quantity of 1.
        Ui.Button(page, "添加", 1282, 73, 70, 32, (_, _) => Send($"equip add {_weaponId}"));
        Ui.Button(page, "掉落", 1282, 115, 70, 32, (_, _) => Send($"trifle {_weaponId} 1"));
        Ui.Button(page, "删除", 1282, 157, 70, 32, (_, _) => Send($"item clear {_weaponId}"), danger: true);

        Ui.Button(page, "添加所有武器", 78, 229, 116, 40, (_, _) => Batch("equip add", "添加所有武器"));
        Ui.Button(page, "删除所有武器", 204, 229, 116, 40, (_, _) => Batch("item clear", "清空所有武器"));
    }

    void Send(string command)
    {
        if (_weaponId.Length == 0) { _ctx.Toast("请先选择武器"); return; }
        _ctx.Exec(command);
    }

    /// <summary>后台逐条批量发送，避免卡 UI。</summary>
    void Batch(string prefix, string title)
    {
        // Any answer but Yes returns before IDs are gathered or commands are sent.
        if (System.Windows.MessageBox.Show($"确定要执行「{title}」吗？", "警告",
                System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes) return;
        // The IDs are copied before the background work starts, which also fixes the total shown
        // in the final log.
        var ids = _ctx.Data.Weapon.Entries.Select(e => e.Id).ToList();
        _ctx.RunBackground(async () =>
        {
            int ok = 0;
            // Commands are awaited one at a time, and a result whose Ok is false is not counted,
            // so 3 failures out of 200 log 完成 197/200.
            foreach (var id in ids)
                if ((await _ctx.Muip.ExecAsync($"{prefix} {id}")).Ok) ok++;
            _ctx.Log($"{title} 完成 {ok}/{ids.Count}");
        });
    }
}
