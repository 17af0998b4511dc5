using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// What every label shares: the accessor of its state (its label model parameter), through which
  /// the undo engine's mementos record and restore where a label was.
  /// </summary>
  internal static class LabelDefaults2
  {
    internal static readonly IStateAccessor StateAccessor = new LabelStateAccessor();

    private sealed class LabelStateAccessor : IStateAccessor
    {
      public object GetState(object subject)
      {
        return ((ILabel) subject).LabelModelParameter;
      }

      public void SetState(object subject, object state)
      {
        ((TextLabel) subject).LabelModelParameter = (ILabelModelParameter) state;
      }

      public bool AreStatesEqual(object state1, object state2)
      {
        return Equals(state1, state2);
      }
    }
  }
}
