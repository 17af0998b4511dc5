// Stand-in for the platform's prompt of a line of text in a WinForms dialog (the host shows it); an options page hands
// it to the editors that ask the user for a value.
namespace JetBrains.Application.UI.Controls.Dialogs
{
  public interface IPromptWinForm
  {
  }
}
