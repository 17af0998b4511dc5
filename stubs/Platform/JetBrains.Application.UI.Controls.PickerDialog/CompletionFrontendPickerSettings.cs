// Stand-in for the platform's settings of a completion picker whose items the frontend gives: the completion model whose
// items it shows.
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.PickerDialog
{
  public class CompletionFrontendPickerSettings
  {
    public CompletionFrontendPickerSettings(Lifetime lifetime)
    {
      CompletionModel = new Property<GotoByNameModel>(lifetime, "CompletionFrontendPickerSettings.CompletionModel");
    }

    public IProperty<GotoByNameModel> CompletionModel { get; }
  }
}
