// Stand-in for the view model of all the groups of template buttons in the code cleanup options (an engine, not
// rebuilt).
using System.Collections.Generic;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Altering.Options.ViewModel
{
  public class TemplateButtonStorageViewModel : AAutomation
  {
    public TemplateButtonStorageViewModel(IEnumerable<TemplateButtonGroupViewModel> groups)
    {
      TemplateButtonGroups = new List<TemplateButtonGroupViewModel>(groups);
    }

    public IList<TemplateButtonGroupViewModel> TemplateButtonGroups { get; }
  }
}
