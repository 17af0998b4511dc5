// Stand-in for the IDE's state of whether the application is the active one.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components
{
  public interface IIsApplicationActiveState
  {
    IProperty<bool> IsEnabled { get; }
  }
}
