// Stand-in for the platform's manager of the text editor's colour scheme: the scheme in use now.
namespace JetBrains.TextControl
{
  public interface ITextControlSchemeManager
  {
    ITextControlScheme GetScheme();

    /// <summary>The preferences of a text control that nothing overrides.</summary>
    TextControlPreferences GetDefaultPreferences();
  }
}
