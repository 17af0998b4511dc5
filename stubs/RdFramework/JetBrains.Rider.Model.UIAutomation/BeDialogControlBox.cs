// Stand-in for the IDE's model's buttons in a dialog's caption.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeDialogControlBox
  {
    None,
    CloseOnly,
    MinimizeAndClose,
    Full
  }
}
