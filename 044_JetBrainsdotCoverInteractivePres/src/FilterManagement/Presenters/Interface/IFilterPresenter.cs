/*
 * Bindable, mostly read-only view of one filter's kind, scope and masks; only IsEnabled and
 * IsSelected are settable, so a list can toggle or select a filter without editing it.
 */
using System.ComponentModel;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IFilterPresenter : INotifyPropertyChanged
  {
    FilterKind Kind { get; }
    FilterScope Scope { get; }
    string AssemblyMask { get; }
    string ClassMask { get; }
    string FunctionMask { get; }
    string AttributeClassMask { get; }
    string WildcardMask { get; }
    bool IsEnabled { get; set; }
    bool IsSelected { get; set; }
  }
}
