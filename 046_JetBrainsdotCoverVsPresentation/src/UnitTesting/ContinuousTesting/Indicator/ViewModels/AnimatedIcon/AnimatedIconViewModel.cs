/*
 * View model exposing one observable property that holds the indicator's current animated icon;
 * the property lives as long as the given lifetime.
 */
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.AnimatedIcon
{
  public class AnimatedIconViewModel : AAutomation
  {
    public AnimatedIconViewModel(Lifetime lifetime)
    {
      Icon = new Property<AnimatedIcon>(lifetime, nameof(AnimatedIconViewModel) + ".Icon");
    }

    [NotNull]
    public IProperty<AnimatedIcon> Icon { get; }
  }
}
