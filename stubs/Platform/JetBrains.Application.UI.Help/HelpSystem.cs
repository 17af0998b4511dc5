// Stand-in for the IDE's help system, which opens a product's help topic by its keyword. There is no help viewer
// here: the topic asked for is kept as the last one shown.
namespace JetBrains.Application.UI.Help
{
  [ShellComponent]
  public class HelpSystem
  {
    public enum HelpKind
    {
      Web,
      Local,
      Default
    }

    /// <summary>The keyword of the last topic shown; null before any.</summary>
    public string LastShownKeyword { get; private set; }

    /// <summary>Shows the product's help topic of the keyword (the host opens it).</summary>
    public void ShowProductHelp(string keyword, string product) => ShowHelp(keyword, HelpKind.Default, product);

    public void ShowHelp(string keyword) => ShowHelp(keyword, HelpKind.Default, null);

    public void ShowHelp(string keyword, HelpKind kind) => ShowHelp(keyword, kind, null);

    public void ShowHelp(string keyword, HelpKind kind, string product)
    {
      LastShownKeyword = keyword;
    }
  }
}
