// Stand-in for the platform's customizer of an action bar's combo box of the run configurations.
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.RunConfig
{
  public interface IRunConfigComboCustomizer
  {
    void CustomizeComboBox(Lifetime lifetime, IActionBarComboBox comboBox);
  }
}
