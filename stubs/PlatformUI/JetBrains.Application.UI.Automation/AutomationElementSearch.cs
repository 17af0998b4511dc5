// Stand-in for the platform's search of the UI automation's elements: those in a scope of a root element.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;

namespace JetBrains.Application.UI.Automation
{
  public class AutomationElementSearch
  {
    private readonly AutomationElement myRoot;
    private readonly TreeScope myScope;

    public AutomationElementSearch(AutomationElement root, TreeScope scope)
    {
      myRoot = root;
      myScope = scope;
    }

    /// <summary>Every element in the scope.</summary>
    public IEnumerable<AutomationElement> All() => myRoot.FindAll(myScope, Condition.TrueCondition).Cast<AutomationElement>();
  }
}
