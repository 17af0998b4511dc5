// Stand-in for the Node.js options' view model of a message shown in their page (the host shows it).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Feature.Services.Web.JavaScript.NodeJs.Options
{
  public class MessageViewModel : AAutomation
  {
  }
}
