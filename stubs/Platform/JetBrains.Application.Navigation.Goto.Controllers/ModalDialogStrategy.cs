// Stand-in for the platform's strategy of a go-to popup's actions that open modal dialogs: the popup closes first.
namespace JetBrains.Application.Navigation.Goto.Controllers
{
  public sealed class ModalDialogStrategy
  {
    public static readonly ModalDialogStrategy Instance = new ModalDialogStrategy();
  }
}
