namespace JetBrains.PsiFeatures.UIInteractive.Core.Resources
{
  /// <summary>The texts of the part's views.</summary>
  public static class Strings
  {
    public static string NoSuggestions_Text => "No suggestions";
  }
}
