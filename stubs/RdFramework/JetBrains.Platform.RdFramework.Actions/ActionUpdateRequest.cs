// Stand-in for the platform's protocol request to update an action: the action's id and the data context's constants
// that the IDE sends.
using System.Collections.Generic;

namespace JetBrains.Platform.RdFramework.Actions
{
  public class ActionUpdateRequest
  {
    public ActionUpdateRequest()
    {
    }

    public ActionUpdateRequest(IReadOnlyList<object> dataContext, string actionId)
    {
      DataContext = dataContext;
      ActionId = actionId;
    }

    public IReadOnlyList<object> DataContext { get; private set; }

    public string ActionId { get; private set; }
  }
}
