/*
 * Builds tooltip content for the connect action from a boolean. The result is a panel holding a
 * bold title line over a description line, and the wording depends on whether advanced settings
 * are shown. Conversion works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IOLConfig
{
    public class ConnectTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            // A null or non-bool value makes this unboxing cast throw.
            bool showAdvanced = (bool)value;
            StackPanel sp = new StackPanel();
            TextBlock tb1 = new TextBlock();
            tb1.FontWeight = FontWeights.Bold;
            TextBlock tb2 = new TextBlock();
            if (showAdvanced)
            {
                tb1.Text = "Connect with Advanced Settings";
                tb2.Text = "Connect to device on chosen Comm Port using Advanced Settings.";
            }
            else
            {
                tb1.Text = "Connect";
                tb2.Text = "Connect to device on chosen Comm Port using default settings.";
            }
            sp.Children.Add(tb1);
            sp.Children.Add(tb2);

            // A new panel is built on every call, so no two bindings share one visual tree.
            return sp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
