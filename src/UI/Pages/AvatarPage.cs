/*
 * Builds the character page, where a picker and an ID box set _avatar, skill chips set _skill, and
 * sliders feed the skill, level and break commands. Commands that name a character go through
 * Send, which refuses them while _avatar is empty; the others go straight to _ctx.Exec. The picker
 * writes _id.Text, and the box's TextChanged handler then sets _avatar again from the trimmed
 * text. Whatever the box holds last is therefore what gets sent.
 */
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

/// <summary>角色：添加/删除 + 技能等级 + 基础属性 + 无限/无敌 + 命座。</summary>
public sealed class AvatarPage : UserControl
{
    readonly PageContext _ctx;
    readonly TextBox _id;
    string _avatar = "";
    string _skill = "all";

    public AvatarPage(PageContext ctx)
    {
        _ctx = ctx;
        var page = Ui.NewCanvas();
        Content = page;

        Ui.Card(page, 84, 40, 1302, 400);
        Ui.Label(page, "👤", 96, 128, 20, color: new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(128, 185, 238)));
        Ui.Label(page, "角色", 99, 156, 20, bold: true);

        // Nothing is preselected, so what the picker shows always matches _avatar.
        var picker = Ui.Combo(page, 514, 55, 360, 32, ctx.Data.Avatar.Search("", 300).Select(e => e.Label), hint: "角色ID", selected: -1);
        picker.SelectionChanged += (_, _) =>
        {
            if (picker.SelectedItem is string s) { _avatar = s.Split(' ')[0]; _id.Text = _avatar; }
        };
        // The picker's handler above writes to this box, so the box must exist before the user
        // picks anything.
        _id = Ui.Field(page, 890, 55, 90, 28, "ID", "");
        // The picker fills this box, and an ID typed into it is used the same way.
        _id.TextChanged += (_, _) => _avatar = _id.Text.Trim();
        // Both go through Send, so with no character chosen only a toast appears.
        Ui.Button(page, "删除", 1214, 52, 70, 32, (_, _) => Send($"avatar del {_avatar}"), danger: true);
        Ui.Button(page, "添加", 1304, 52, 70, 32, (_, _) => Send($"avatar add {_avatar}"), isPrimary: true);

        // 技能
        var chips = new List<System.Windows.Controls.Primitives.ToggleButton>();
        // As on the item page, each X is shifted left by Ui.OffsetX when placed.
        foreach (var (name, key, x, w) in new[] { ("普通攻击", "normal", 229, 84), ("E技能", "e", 313, 64), ("Q技能", "q", 377, 67), ("全部", "all", 444, 56) })
        {
            // Only the chip whose key equals _skill starts checked, so 全部 is checked at first.
            var chip = new System.Windows.Controls.Primitives.ToggleButton
            {
                Content = name, Width = w, Height = 40, FontSize = 13, Style = Ui.ChipStyle(), IsChecked = key == _skill
            };
            MaterialDesignThemes.Wpf.ButtonAssist.SetCornerRadius(chip, new System.Windows.CornerRadius(20));
            // Clicking a chip makes it the only checked one, including when it is clicked again, and
            // picks the skill that 设置 sends.
            chip.Click += (_, _) => { foreach (var c in chips) c.IsChecked = c == chip; _skill = key; };
            chips.Add(chip);
            Canvas.SetLeft(chip, x - Ui.OffsetX); Canvas.SetTop(chip, 78);
            page.Children.Add(chip);
        }
        // Its value is cast to int when sent, which drops any fraction: with _skill "e" and the
        // slider at 10, 设置 sends "skill <id> e 10".
        var skill = Ui.Slider(page, 229, 164, 350, 24, 1, 15, 10);
        Ui.Label(page, "等级 :", 176, 167, 14);
        Ui.Button(page, "设置", 1304, 139, 70, 32, (_, _) => Send($"skill {_avatar} {_skill} {(int)skill.Value}"));

        // 基础属性
        var adventure = Ui.Slider(page, 219, 232, 400, 24, 1, 60, 60);
        Ui.Label(page, "冒险等级", 119, 226, 14);
        // Goes straight to Exec because the command names no character, so it works while _avatar
        // is empty.
        Ui.Button(page, "设置", 1304, 226, 70, 32, (_, _) => _ctx.Exec($"player level {(int)adventure.Value}"));

        var level = Ui.Slider(page, 219, 294, 400, 24, 1, 90, 90);
        Ui.Label(page, "角色等级", 119, 288, 14);
        Ui.Button(page, "设置", 1304, 288, 70, 32, (_, _) => _ctx.Exec($"level {(int)level.Value}"));

        var brk = Ui.Slider(page, 219, 350, 400, 24, 0, 6, 6);
        Ui.Label(page, "突破等级", 119, 350, 14);
        Ui.Button(page, "设置", 1304, 350, 70, 32, (_, _) => _ctx.Exec($"break {(int)brk.Value}"));

        // 开关与命座
        Ui.Button(page, "无限体力", 114, 403, 80, 40, (_, _) => _ctx.Exec("stamina infinite on"));
        Ui.Button(page, "无限能量", 284, 403, 80, 40, (_, _) => _ctx.Exec("energy infinite on"));
        Ui.Button(page, "角色无敌", 454, 403, 80, 40, (_, _) => _ctx.Exec("wudi global avatar on"));
        // Both reuse the skill command with the chosen ID, sending "all" or "1" as its argument,
        // and need a character because they go through Send.
        Ui.Button(page, "解锁当前角色全部命座", 78, 454, 172, 40, (_, _) => Send($"skill {_avatar} all"));
        Ui.Button(page, "锁定当前角色全部命座", 260, 454, 172, 40, (_, _) => Send($"skill {_avatar} 1"));

        // 底部附加
        Ui.Button(page, "杀死当前角色", 442, 454, 116, 40, (_, _) => _ctx.Exec("kill self"), danger: true);
        Ui.Button(page, "回满血", 568, 454, 74, 40, (_, _) => _ctx.Exec("revive"));
        Ui.Button(page, "回满能量", 652, 454, 88, 40, (_, _) => _ctx.Exec("item add 2024 100"));
    }

    void Send(string command)
    {
        // Blocks every character command while _avatar is empty, which includes a blank or
        // whitespace-only ID box because the box text is trimmed.
        if (_avatar.Length == 0) { _ctx.Toast("请先选择角色"); return; }
        _ctx.Exec(command);
    }
}
