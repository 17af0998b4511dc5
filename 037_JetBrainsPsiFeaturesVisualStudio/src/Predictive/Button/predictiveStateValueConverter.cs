/*
 * Converts between PredictiveDebuggerState and the button caption text for WPF bindings. Each
 * state has its own caption, except that Called and Continued share the started caption.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button
{
  [ValueConversion(typeof(PredictiveDebuggerState), typeof(string))]
  public class PredictiveStateValueConverter : IValueConverter
  {
    /// <summary>
    /// A shared instance; the converter keeps no state.
    /// </summary>
    public static PredictiveStateValueConverter Instance = new PredictiveStateValueConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is PredictiveDebuggerState predictiveDebuggerState)
      {
        switch (predictiveDebuggerState)
        {
          case PredictiveDebuggerState.Disabled:
            return Resources.Strings.RunPredictiveDebugger_Text;
          case PredictiveDebuggerState.Called:
          case PredictiveDebuggerState.Continued:
            return Resources.Strings.PredictiveDebuggerIsStarted_Text;
          case PredictiveDebuggerState.Finished:
            return Resources.Strings.HidePredictiveDebugger_Text;
        }
      }

      // Any value that is not a state, or a state not listed above, throws instead of returning a
      // fallback.
      throw new ArgumentOutOfRangeException();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var result = value as string;
      if (result == null) throw new ArgumentOutOfRangeException();

      if (result == Resources.Strings.RunPredictiveDebugger_Text)
        return PredictiveDebuggerState.Disabled;
      if (result == Resources.Strings.HidePredictiveDebugger_Text)
        return PredictiveDebuggerState.Finished;
      // The started caption maps back to Continued, never to Called, because both states share
      // that text.
      if (result == Resources.Strings.PredictiveDebuggerIsStarted_Text)
        return PredictiveDebuggerState.Continued;
      throw new ArgumentOutOfRangeException();
    }
  }
}
