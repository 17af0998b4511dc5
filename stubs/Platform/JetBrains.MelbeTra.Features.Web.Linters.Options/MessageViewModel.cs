// Stand-in for the web linters' view model of a message in their options (an engine, not rebuilt).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Web.Linters.Options
{
  public class MessageViewModel : AAutomation
  {
  }
}
