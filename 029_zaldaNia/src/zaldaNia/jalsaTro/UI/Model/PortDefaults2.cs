using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// What every port shares: the accessor of its state (its location parameter), through which the
  /// undo engine's mementos record and restore where a port was.
  /// </summary>
  internal static class PortDefaults2
  {
    internal static readonly IStateAccessor StateAccessor = new PortStateAccessor();

    private sealed class PortStateAccessor : IStateAccessor
    {
      public object GetState(object subject)
      {
        return ((IPort) subject).LocationModelParameter;
      }

      public void SetState(object subject, object state)
      {
        ((Port) subject).LocationModelParameter = (IPortLocationModelParameter) state;
      }

      public bool AreStatesEqual(object state1, object state2)
      {
        return Equals(state1, state2);
      }
    }
  }
}
