// Stand-in for the platform's manager of the text editor's colour scheme (a shell component of the text controls): one
// scheme, the default, is in use, and a text control's preferences are the defaults.
using JetBrains.Application;

namespace JetBrains.TextControl
{
  [ShellComponent]
  public class TextControlSchemeManager : ITextControlSchemeManager
  {
    private sealed class DefaultScheme : ITextControlScheme
    {
    }

    private readonly ITextControlScheme myScheme = new DefaultScheme();

    public ITextControlScheme GetScheme() => myScheme;

    public TextControlPreferences GetDefaultPreferences() => new TextControlPreferences();
  }
}
