// Stand-in for the platform's owner of the settings layers' dialog (UI of the host, not rebuilt): it records the
// modality it was last shown with.
using JetBrains.Application.UI.Automation;

namespace JetBrains.Application.UI.Options
{
  [ShellComponent]
  public class SettingsLayersDialogOwner
  {
    public WindowModality? ShownWith { get; private set; }

    public void Show(WindowModality modality) => ShownWith = modality;
  }
}
