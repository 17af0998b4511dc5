/*
 * Reports, as an observable property, whether the continuous testing indicator should be visible.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  internal interface IContinuousTestingIndicatorVisibilityDetector
  {
    [NotNull]
    IProperty<bool> IndicatorVisible { get; }
  }
}
