// Stand-in for the refactoring engine's view model of an item of a completion list (the engine is not rebuilt): its label,
// the text it puts in and its icon (054's).
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdCompletionItem
  {
    public RdCompletionItem(string label, string translatedText, Icon icon)
    {
      Label = label;
      TranslatedText = translatedText;
      Icon = icon;
    }

    public string Label { get; }

    public string TranslatedText { get; }

    public Icon Icon { get; }
  }
}
