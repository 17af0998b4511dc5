// Stand-in for the platform's definition of an action group: its entries, in order.
using System.Collections.Generic;

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionGroupDef : IActionDefWithId, IActionGroupDefDescriptor
  {
    IList<IActionNodeDef> RawChildren { get; }
  }
}
