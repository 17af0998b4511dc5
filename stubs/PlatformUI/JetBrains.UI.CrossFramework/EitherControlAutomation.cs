// Stand-in for the platform's view model of a piece of UI that is either a WinForms control or a WPF element.
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.UI.CrossFramework
{
  public class EitherControlAutomation : AAutomation
  {
    public EitherControlAutomation(EitherControl eitherControl)
    {
      EitherControl = eitherControl;
    }

    public EitherControl EitherControl { get; }
  }
}
