/*
 * View model for one item in the coverage margin: its vertical position and height, and the marker
 * presentation it shows, with UI automation and property change notification.
 */
using System.ComponentModel;
using JetBrains.Annotations;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.dotCover.Vs.Presentation.Highlighting;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters.Interface
{
  public interface IVsDocumentCoverageMarginItemPresenter : IAutomation, INotifyPropertyChanged
  {
    double Top { get; }
    double Height { get; }

    [NotNull]
    IVsDocumentCoverageMarkerPresentation MarkerPresentation { get; }
  }
}
