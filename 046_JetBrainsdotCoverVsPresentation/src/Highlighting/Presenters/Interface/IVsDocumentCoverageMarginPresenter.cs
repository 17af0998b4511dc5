/*
 * View model for the coverage margin: a read-only list of item presenters and a write-only index
 * that selects the active item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters.Interface
{
  public interface IVsDocumentCoverageMarginPresenter : IAutomation, INotifyPropertyChanged
  {
    [NotNull]
    IReadOnlyList<IVsDocumentCoverageMarginItemPresenter> Items { get; }
    /// <summary>
    /// Write-only; the index refers to a position in Items.
    /// </summary>
    int ActiveItemIndex { set; }
  }
}
