/*
 * Builds absolutely positioned controls on a Canvas for the pages. Each helper creates a control,
 * applies a Material Design style looked up by key with fallbacks, shifts the given coordinates by
 * OffsetX and OffsetY, adds the control to the canvas and returns it for further setup. Styles are
 * resolved from Application.Current at call time; when none of the keys is found, the control
 * keeps its default style. Shared text brushes are frozen once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MaterialDesignThemes.Wpf;
using System.Collections;

namespace Hk4eGm.UI;

/// <summary>
/// 界面辅助：把 (left,top) 坐标映射到 WPF Canvas，并提供统一配色（深灰底 + 浅灰字 + 区块浅灰）。
/// 坐标带 Y 偏移 32，X 偏移 60。
/// </summary>
public static class Ui
{
    /// <summary>
    /// Both offsets are subtracted from every position, so a control placed at (100, 50) lands at
    /// Canvas.Left 40, Top 18. Values below the offsets give negative positions.
    /// </summary>
    public const double OffsetX = 60;
    public const double OffsetY = 32;

    public static readonly Brush TextBrush = new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xEE));
    public static readonly Brush DimBrush = new SolidColorBrush(Color.FromRgb(0xA6, 0xA6, 0xA6));
    public static readonly Brush FaintBrush = new SolidColorBrush(Color.FromRgb(0x7A, 0x7A, 0x7A));

    /// <summary>
    /// Freezing makes the shared static brushes immutable, which lets WPF use them across elements
    /// and threads without change tracking.
    /// </summary>
    static Ui()
    {
        TextBrush.Freeze();
        DimBrush.Freeze();
        FaintBrush.Freeze();
    }

    /// <summary>
    /// Keys are tried in order and the first one that resolves to a Style wins. Resources of other
    /// types are skipped, and null is returned when nothing matches.
    /// </summary>
    public static Style? FindStyle(params string[] keys)
    {
        foreach (var k in keys)
            if (Application.Current.TryFindResource(k) is Style s) return s;
        return null;
    }

    public static Style? ChipStyle()
    {
        return FindStyle("MaterialDesignFilterChipPrimaryOutline", "MaterialDesignFilterChipPrimary",
            "MaterialDesignFilterChipOutline", "MaterialDesignFilterChip");
    }

    /// <summary>
    /// ClipToBounds hides any part of a child that falls outside the canvas, such as a control at x
    /// 40 whose left edge becomes -20.
    /// </summary>
    public static Canvas NewCanvas() => new()
    {
        Background = Brushes.Transparent,
        ClipToBounds = true,
    };

    public static TextBlock Label(Canvas canvas, string text, double x, double y, double size = 14, bool bold = false, Brush? color = null, double width = 0, double height = 0)
    {
        // A width or height of 0 or less becomes NaN, which lets the text block size itself to its
        // content.
        var tb = new TextBlock
        {
            Text = text,
            FontSize = size,
            FontWeight = bold ? FontWeights.Bold : FontWeights.Normal,
            Foreground = color ?? TextBrush,
            TextWrapping = TextWrapping.Wrap,
            Width = width > 0 ? width : double.NaN,
            Height = height > 0 ? height : double.NaN,
        };
        Canvas.SetLeft(tb, x - OffsetX);
        Canvas.SetTop(tb, y - OffsetY);
        canvas.Children.Add(tb);
        return tb;
    }

    /// <summary>圆角卡片。</summary>
    public static Border Card(Canvas canvas, double x, double y, double w, double h)
    {
        var border = new Border
        {
            Width = w,
            Height = h,
            CornerRadius = new CornerRadius(8),
            Background = new SolidColorBrush(Color.FromRgb(0x39, 0x39, 0x39)),
            BorderBrush = new SolidColorBrush(Color.FromRgb(0x46, 0x46, 0x46)),
            BorderThickness = new Thickness(1),
        };
        Canvas.SetLeft(border, x - OffsetX);
        Canvas.SetTop(border, y - OffsetY);
        canvas.Children.Add(border);
        // A Z-index of -1 keeps the card behind controls added to the same canvas, whether they
        // were added before or after it, so cards can be created last and still act as
        // backgrounds.
        Panel.SetZIndex(border, -1);
        return border;
    }

    public static Button Button(Canvas canvas, string text, double x, double y, double w, double h,
        RoutedEventHandler onClick, bool isPrimary = false, bool danger = false, bool flat = false)
    {
        // The style check tests flat first, then isPrimary, so a flat primary button gets the flat
        // style but still the primary colours set below.
        var style = flat
            ? FindStyle("MaterialDesignFlatButton", "MaterialDesignToolButton")
            : isPrimary
                ? FindStyle("MaterialDesignRaisedButton", "MaterialDesignFilledButton", "MaterialDesignOutlinedButton")
                : FindStyle("MaterialDesignOutlinedButton", "MaterialDesignFlatButton");
        var btn = new Button
        {
            Content = text,
            Width = w,
            Height = h,
            Style = style,
            FontSize = 14,
            Padding = new Thickness(0),
        };
        ButtonAssist.SetCornerRadius(btn, new CornerRadius(16));
        // Colour precedence is primary, then danger, then the default fill. A flat button that is
        // neither keeps the colours from its style.
        if (isPrimary)
        {
            btn.Background = new SolidColorBrush(Color.FromRgb(0x61, 0x4B, 0x56));
            btn.Foreground = Brushes.White;
            btn.BorderBrush = new SolidColorBrush(Color.FromRgb(0xB4, 0x8F, 0xA3));
        }
        else if (danger)
        {
            btn.Background = new SolidColorBrush(Color.FromRgb(0x6F, 0x47, 0x54));
            btn.Foreground = Brushes.White;
            btn.BorderBrush = new SolidColorBrush(Color.FromRgb(0x8A, 0x5A, 0x69));
        }
        else if (!flat)
        {
            btn.Background = new SolidColorBrush(Color.FromRgb(0x55, 0x6A, 0x7F));
            btn.Foreground = new SolidColorBrush(Color.FromRgb(0xE9, 0xED, 0xF2));
            btn.BorderBrush = new SolidColorBrush(Color.FromRgb(0x74, 0x8A, 0x9F));
        }
        // A null handler is tolerated and leaves the button without a click action.
        if (onClick != null) btn.Click += onClick;
        Canvas.SetLeft(btn, x - OffsetX);
        Canvas.SetTop(btn, y - OffsetY);
        canvas.Children.Add(btn);
        return btn;
    }

    /// <summary>浮动标签输入框。</summary>
    public static TextBox Field(Canvas canvas, double x, double y, double w, double h, string? hint = null, string text = "")
    {
        var box = new TextBox
        {
            Width = w,
            Height = h,
            Text = text,
            FontSize = 14,
            Style = FindStyle("MaterialDesignFloatingHintTextBox", "MaterialDesignOutlinedTextBox"),
        };
        // The hint is attached only when it is non-empty.
        if (!string.IsNullOrEmpty(hint)) HintAssist.SetHint(box, hint);
        Canvas.SetLeft(box, x - OffsetX);
        Canvas.SetTop(box, y - OffsetY);
        canvas.Children.Add(box);
        return box;
    }

    public static ComboBox Combo(Canvas canvas, double x, double y, double w, double h,
        IEnumerable<object>? items = null, string? hint = null, int selected = 0)
    {
        var combo = new ComboBox
        {
            Width = w,
            Height = h,
            FontSize = 14,
            Style = FindStyle("MaterialDesignFloatingHintComboBox", "MaterialDesignOutlinedComboBox"),
        };
        if (!string.IsNullOrEmpty(hint)) HintAssist.SetHint(combo, hint);
        if (items != null) foreach (var it in items) combo.Items.Add(it);
        // The initial selection is applied only when selected is a valid index into the added
        // items. An empty list, or a negative or too-large index, leaves nothing selected.
        if (combo.Items.Count > 0 && selected >= 0 && selected < combo.Items.Count) combo.SelectedIndex = selected;
        Canvas.SetLeft(combo, x - OffsetX);
        Canvas.SetTop(combo, y - OffsetY);
        canvas.Children.Add(combo);
        return combo;
    }

    public static Slider Slider(Canvas canvas, double x, double y, double w, double h,
        double min, double max, double value)
    {
        // Snapping with a tick frequency of 1 restricts the value to whole steps counted from
        // Minimum.
        var slider = new Slider
        {
            Width = w,
            Height = h,
            Minimum = min,
            Maximum = max,
            Value = value,
            IsSnapToTickEnabled = true,
            TickFrequency = 1,
            Foreground = new SolidColorBrush(Color.FromRgb(0x80, 0xB9, 0xEE)),
        };
        Canvas.SetLeft(slider, x - OffsetX);
        Canvas.SetTop(slider, y - OffsetY);
        canvas.Children.Add(slider);
        return slider;
    }

    public static ListBox List(Canvas canvas, double x, double y, double w, double h)
    {
        // The transparent background and zero border let whatever lies behind the list on the
        // canvas show through.
        var list = new ListBox
        {
            Width = w,
            Height = h,
            FontSize = 14,
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            Style = FindStyle("MaterialDesignListBox"),
        };
        Canvas.SetLeft(list, x - OffsetX);
        Canvas.SetTop(list, y - OffsetY);
        canvas.Children.Add(list);
        return list;
    }
}
