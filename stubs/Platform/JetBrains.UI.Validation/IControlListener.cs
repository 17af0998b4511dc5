// Stand-in for the platform's listener of a WinForms control whose value the validation follows.
namespace JetBrains.UI.Validation
{
  public interface IControlListener
  {
  }
}
