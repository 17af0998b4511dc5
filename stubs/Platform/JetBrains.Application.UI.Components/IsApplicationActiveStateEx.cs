// Stand-in for the IDE's state of whether the application is the active one, under the name that other callers read.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components
{
  public static class IsApplicationActiveStateEx
  {
    extension(IIsApplicationActiveState state)
    {
      public IProperty<bool> IsApplicationActive => state.IsEnabled;
    }
  }
}
