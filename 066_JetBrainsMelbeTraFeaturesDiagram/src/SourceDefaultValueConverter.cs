/*
 * One-way WPF value converter that maps an ITypeElement to the fixed string "#000000" and maps
 * anything else, including null, to null. ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming
{
    public class SourceDefaultValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value as ITypeElement == null)
                return null;
            return "#000000";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
