// Stand-in for the platform's view model of a text control hosted in a view: the document it shows and its preferences.
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public class TextControlAutomation : AAutomation
  {
    private TextControlAutomation(IDocument document, TextControlPreferences preferences)
    {
      Document = document;
      Preferences = preferences;
    }

    public IDocument Document { get; }

    public TextControlPreferences Preferences { get; }

    public static TextControlAutomation New(Lifetime lifetime, IDocument document, TextControlPreferences preferences) =>
      new TextControlAutomation(document, preferences);
  }
}
