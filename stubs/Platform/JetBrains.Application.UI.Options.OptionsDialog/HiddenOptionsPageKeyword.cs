// Stand-in for the platform's word that finds an options page in the options dialog's search without being shown,
// under the keyword it belongs to.
namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public class HiddenOptionsPageKeyword : OptionsPageKeyword
  {
    public HiddenOptionsPageKeyword(string text, OptionsPageKeyword parent) : base(text)
    {
      Parent = parent;
    }

    public OptionsPageKeyword Parent { get; }
  }
}
