// Stand-in for the platform's context of an options page in the options dialog (the dialog is the host's).

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public class OptionsPageContext
  {
  }
}
