/*
 * Bindable state of a dialog that creates or edits one filter, covering its kind, scope and the
 * assembly, class, function and attribute masks. It also carries read-only mode flags, a nullable
 * dialog result and commands for saving, reading more and switching to detailed name filtering.
 */
using System.ComponentModel;
using System.Windows.Input;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IFilterDetailsEditorPresenter : INotifyPropertyChanged
  {
    bool IsNewFilter { get; }
    FilterKind Kind { get; set; }
    FilterScope Scope { get; set; }
    string AssemblyMask { get; set; }
    string ClassMask { get; set; }
    string FunctionMask { get; set; }
    string AttributeClassMask { get; set; }
    bool NameFilterDetailedMode { get; }
    bool SolutionIsOpened { get; }

    bool? DialogResult { get; }
    ICommand SaveFilter { get; }
    ICommand ReadMore { get; }
    ICommand TurnOnNameFilterDetailedMode { get; }
  }
}
