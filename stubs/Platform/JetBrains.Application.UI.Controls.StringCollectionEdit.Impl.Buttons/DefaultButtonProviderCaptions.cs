// Stand-in for the platform's captions of the buttons of the editor of a list of strings: the add button's text and icon.
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Buttons
{
  public class DefaultButtonProviderCaptions
  {
    public DefaultButtonProviderCaptions(string addButtonText, IconId addButtonIcon)
    {
    }
  }
}
