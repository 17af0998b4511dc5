/*
 * Presenter for the continuous testing indicator. It holds an observable visibility flag, the main
 * view model with an optional tooltip and a double-click handler, and a property holding the
 * current details view model.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator
{
  public interface IContinuousTestingIndicatorPresenter
  {
    [NotNull]
    IProperty<bool> Visible { get; }

    [NotNull]
    IAutomation MainViewModel { get; }

    [CanBeNull]
    RichTextBlock MainViewTooltip { get; }

    void HandleMainViewDoubleClick();

    /// <summary>
    /// Kept in a property, so the details view model can be replaced and changes can be observed.
    /// </summary>
    [NotNull]
    IProperty<IAutomation> DetailsViewModel { get; }
  }
}
