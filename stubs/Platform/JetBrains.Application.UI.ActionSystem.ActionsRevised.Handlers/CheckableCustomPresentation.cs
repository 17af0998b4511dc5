// Stand-in for the platform's custom presentation of an action that can be checked.

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers
{
  public class CheckableCustomPresentation
  {
    public CheckableCustomPresentation()
    {
    }

    public CheckableCustomPresentation(bool isChecked)
    {
      IsChecked = isChecked;
    }

    public bool IsChecked { get; }
  }
}
