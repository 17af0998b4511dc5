// Stand-in for the view model of one template button (a placeholder inserted into the file header's text) in the code
// cleanup options (an engine, not rebuilt).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Altering.Options.ViewModel
{
  public class TemplateButtonItemViewModel : AAutomation
  {
  }
}
