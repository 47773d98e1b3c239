/*
 * Builds the item page. An editable picker keeps the chosen item ID in _itemId, and a quantity box
 * feeds the per-item commands built by Act. Currency chips pick _coin, and a second quantity box
 * feeds Coin. The two bulk deletes go through Confirm and only run after a Yes answer.
 */
using System.Windows.Controls;
using Hk4eGm.Services;

namespace Hk4eGm.UI.Pages;

/// <summary>物品：按 ID 添加/删除/减少 + 货币（摩拉/原石/创世结晶/洞天宝钱）+ 两个批量删除。</summary>
public sealed class ItemPage : UserControl
{
    readonly PageContext _ctx;
    readonly TextBox _id, _qty, _coinQty;
    string _itemId = "";
    string _coin = "scoin";

    public ItemPage(PageContext ctx)
    {
        _ctx = ctx;
        var page = Ui.NewCanvas();
        Content = page;

        Ui.Card(page, 84, 40, 1302, 108);
        Ui.Card(page, 84, 154, 1302, 52);
        Ui.Label(page, "✦", 96, 58, 22, color: new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(128, 185, 238)));
        Ui.Label(page, "物品", 99, 86, 20, bold: true);

        Ui.Combo(page, 169, 55, 120, 32, ctx.Data.Item.Categories);
        // Nothing is preselected, so what the picker shows always matches _itemId.
        var picker = Ui.Combo(page, 299, 55, 320, 32, ctx.Data.Item.Search("", 300).Select(e => e.Label), hint: "物品ID", selected: -1);
        picker.IsEditable = true;
        picker.SelectionChanged += (_, _) =>
        {
            // Labels start with the ID followed by a space, so the first token is the ID. Commands
            // read _itemId, which this handler and the picker's typed text set.
            if (picker.SelectedItem is string s && s.Length > 0) { _itemId = s.Split(' ')[0]; _id.Text = _itemId; }
        };
        // A typed ID is read the same way, so items beyond the 300 listed can be used.
        picker.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent,
            new TextChangedEventHandler((_, _) => _itemId = picker.Text.Trim().Split(' ')[0]));
        _id = Ui.Field(page, 663, 55, 50, 28, "ID", "1");

        // 数量
        _qty = new TextBox { Text = "1", Width = 50, Height = 28, FontSize = 14 };
        // Placed directly on the canvas instead of through Ui.Field; Act reads its text as the
        // per-item quantity.
        Canvas.SetLeft(_qty, 603); Canvas.SetTop(_qty, 23);
        page.Children.Add(_qty);

        // 删除 sends no quantity, while 减少, 掉落 and 添加 append the quantity from _qty.
        Ui.Button(page, "删除", 564, 100, 70, 32, (_, _) => Act("item clear"));
        Ui.Button(page, "减少", 654, 100, 70, 32, (_, _) => Act("item sub"));
        Ui.Button(page, "掉落", 744, 100, 70, 32, (_, _) => Act("trifle"));
        Ui.Button(page, "添加", 834, 100, 70, 32, (_, _) => Act("item add"), isPrimary: true);

        // 货币
        Ui.Label(page, "货币", 127, 167, 15, bold: true);
        var chips = new List<System.Windows.Controls.Primitives.ToggleButton>();
        (string Display, string Key, double W, double X)[] coins =
        {
            ("摩拉", "scoin", 56, 189), ("原石", "hcoin", 56, 245),
            ("创世结晶", "mcoin", 84, 301), ("洞天宝钱", "home_coin", 84, 385),
        };
        foreach (var (display, key, w, x) in coins)
        {
            // Only 摩拉 starts checked, which matches the initial _coin of "scoin".
            var chip = new System.Windows.Controls.Primitives.ToggleButton
            {
                Content = display, Width = w, Height = 40, FontSize = 13,
                Style = Ui.ChipStyle(), IsChecked = key == "scoin"
            };
            MaterialDesignThemes.Wpf.ButtonAssist.SetCornerRadius(chip, new System.Windows.CornerRadius(20));
            chip.Click += (_, _) =>
            {
                // Unchecks every other chip and re-checks this one even if the click toggled it
                // off, so exactly one chip stays checked.
                foreach (var c in chips) c.IsChecked = c == chip;
                _coin = key;
            };
            chips.Add(chip);
            // The X values in the table are shifted left by Ui.OffsetX; 摩拉 at 189 lands at 129.
            Canvas.SetLeft(chip, x - Ui.OffsetX); Canvas.SetTop(chip, 128);
            page.Children.Add(chip);
        }
        _coinQty = Ui.Field(page, 804, 167, 80, 30, "数量", "1");
        // Both go through Coin with a sign: -1 sends the sub form and 1 sends the plain form.
        Ui.Button(page, "减少", 1224, 164, 70, 32, (_, _) => Coin(-1));
        Ui.Button(page, "添加", 1304, 164, 70, 32, (_, _) => Coin(1), isPrimary: true);

        // 两个批量删除
        Ui.Button(page, "删除所有圣遗物", 78, 216, 130, 40, (_, _) =>
            Confirm("确定要清空所有圣遗物吗？", "item clear relic"), danger: true);
        // The bare "item clear" here has no item ID, unlike the per-item form that Act builds.
        Ui.Button(page, "删除背包所有物品", 218, 216, 144, 40, (_, _) =>
            Confirm("确定要清空背包所有物品吗？", "item clear"), danger: true);
    }

    void Act(string prefix)
    {
        if (_itemId.Length == 0) { _ctx.Toast("请先选择一个物品"); return; }
        // A non-numeric quantity falls back to 1.
        int n = int.TryParse(_qty.Text, out var q) ? q : 1;
        // With _itemId "1001" and quantity 5, 删除 sends "item clear 1001" and 添加 sends "item add
        // 1001 5".
        _ctx.Exec(prefix == "item clear" ? $"item clear {_itemId}" : $"{prefix} {_itemId} {n}");
    }

    void Coin(int sign)
    {
        // Unparsable text becomes 0, and any amount of zero or less sends nothing and shows no
        // message.
        int n = int.TryParse(_coinQty.Text, out var q) ? q : 0;
        if (n <= 0) return;
        // With _coin "hcoin" and 5, 添加 sends "hcoin 5" and 减少 sends "sub hcoin 5".
        _ctx.Exec(sign > 0 ? $"{_coin} {n}" : $"sub {_coin} {n}");
    }

    void Confirm(string question, string command)
    {
        // Runs the command only on Yes; any other answer leaves it unsent.
        if (System.Windows.MessageBox.Show(question, "警告",
                System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            _ctx.Exec(command);
    }
}
