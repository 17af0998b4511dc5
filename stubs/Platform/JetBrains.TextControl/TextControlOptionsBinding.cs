// Stand-in for the platform's binding of a text control's preferences to its shared options: read-only and line
// numbers follow the preferences, now and as they change, while the lifetime lasts.
using JetBrains.Lifetimes;
using JetBrains.TextControl.Transport;

namespace JetBrains.TextControl
{
  public static class TextControlOptionsBinding
  {
    public static void BindOurPreferencesToOurOptions(Lifetime lifetime, TextControlPreferences preferences, TransportTextControlOptions options)
    {
      options.ReadOnly.Value = preferences.ReadOnly.Value;
      preferences.ReadOnly.Change.Advise(lifetime, value => options.ReadOnly.Value = value);
      options.LineNumbers.Value = preferences.ShowLineNumbers.Value;
      preferences.ShowLineNumbers.Change.Advise(lifetime, value => options.LineNumbers.Value = value);
    }
  }
}
