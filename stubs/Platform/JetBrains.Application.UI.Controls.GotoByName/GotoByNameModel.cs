// Stand-in for the platform's model of a go-to popup: its caption and the state of its check box (e.g. whether
// libraries are searched too), for the lifetime of the popup.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.GotoByName
{
  public class GotoByNameModel
  {
    public GotoByNameModel(Lifetime lifetime)
    {
      CaptionText = new Property<string>(lifetime, "GotoByNameModel.CaptionText", "");
      IsCheckBoxChecked = new Property<bool>(lifetime, "GotoByNameModel.IsCheckBoxChecked");
    }

    public IProperty<string> CaptionText { get; }

    public IProperty<bool> IsCheckBoxChecked { get; }
  }
}
