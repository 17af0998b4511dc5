// Stand-in for the platform's start of a search of the UI automation's elements in a scope of an element.
using System.Windows.Automation;

namespace JetBrains.Application.UI.Automation
{
  public static class AutomationElementSearchEx
  {
    public static AutomationElementSearch Search(this AutomationElement root, TreeScope scope) => new AutomationElementSearch(root, scope);
  }
}
