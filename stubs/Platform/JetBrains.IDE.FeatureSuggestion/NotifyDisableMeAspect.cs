// Stand-in for the IDE's aspect of a suggester that tells, by its flag, that it is to be switched off.
using JetBrains.DataFlow;

namespace JetBrains.IDE.FeatureSuggestion
{
  public class NotifyDisableMeAspect : IFeatureSuggestionAspect
  {
    public NotifyDisableMeAspect(IProperty<bool> disableMe)
    {
      DisableMe = disableMe;
    }

    public IProperty<bool> DisableMe { get; }
  }
}
