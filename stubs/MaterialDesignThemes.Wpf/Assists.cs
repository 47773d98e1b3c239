// Stand-in for the MaterialDesignThemes package, which the package registry here does not serve:
// only the two attached properties that the program sets. They hold their values; no style reads them.
using System.Windows;

namespace MaterialDesignThemes.Wpf;

public static class ButtonAssist
{
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
        "CornerRadius", typeof(CornerRadius), typeof(ButtonAssist), new PropertyMetadata(new CornerRadius()));

    public static CornerRadius GetCornerRadius(DependencyObject element) => (CornerRadius)element.GetValue(CornerRadiusProperty);
    public static void SetCornerRadius(DependencyObject element, CornerRadius value) => element.SetValue(CornerRadiusProperty, value);
}

public static class HintAssist
{
    public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
        "Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null));

    public static object? GetHint(DependencyObject element) => element.GetValue(HintProperty);
    public static void SetHint(DependencyObject element, object? value) => element.SetValue(HintProperty, value);
}
