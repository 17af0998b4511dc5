// Stand-in for the IDE's model's effect of a dialog's button: it closes the dialog, or only runs its action.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum DialogButtonAction
  {
    CloseDialog,
    None
  }
}
