// Stand-in for the platform's word that finds an options page in the options dialog's search.
namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public class OptionsPageKeyword
  {
    public OptionsPageKeyword(string text)
    {
      Text = text;
    }

    public string Text { get; }

    public override bool Equals(object obj) => obj is OptionsPageKeyword other && other.Text == Text;

    public override int GetHashCode() => Text?.GetHashCode() ?? 0;
  }
}
