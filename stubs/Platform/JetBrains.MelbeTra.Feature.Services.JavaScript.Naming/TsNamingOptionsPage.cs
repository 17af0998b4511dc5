// Stand-in for the JavaScript options' view model of the page of TypeScript naming rules (the host shows it).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.Naming
{
  public class TsNamingOptionsPage : AAutomation
  {
  }
}
