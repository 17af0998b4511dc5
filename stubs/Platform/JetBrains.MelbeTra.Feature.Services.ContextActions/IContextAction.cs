// Stand-in for the language engine's context action (an engine, not rebuilt): whether it is offered where its data
// was made, and the items it puts in the bulb menu.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Intentions;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  public interface IContextAction
  {
    bool IsAvailable(IUserDataHolder cache);

    IEnumerable<IntentionAction> CreateBulbItems();
  }
}
