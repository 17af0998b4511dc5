// Stand-in for the view model of a group of template buttons in the code cleanup options (an engine, not rebuilt).
using System.Collections.Generic;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Altering.Options.ViewModel
{
  public class TemplateButtonGroupViewModel : AAutomation
  {
    public TemplateButtonGroupViewModel(IEnumerable<TemplateButtonItemViewModel> items)
    {
      TemplateButtonItems = new List<TemplateButtonItemViewModel>(items);
    }

    public IList<TemplateButtonItemViewModel> TemplateButtonItems { get; }
  }
}
