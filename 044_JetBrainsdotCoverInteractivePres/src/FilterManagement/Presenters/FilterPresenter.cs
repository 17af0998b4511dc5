/*
 * Holds one coverage filter's kind, scope, masks and enabled and selected flags as bindable
 * properties, and every setter raises PropertyChanged with the property's name. The three
 * constructors build a filter from defaults, from an AttributeFilter or from a CoverageFilter, and
 * each fills the masks that do not come from its source with "*". The editor presenters read and
 * write these properties and watch the IsSelected notifications.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters
{
  using System.ComponentModel;

  using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
  using JetBrains.dotCover.Workspace.Contract.Filtering;

  public class FilterPresenter : IFilterPresenter, INotifyPropertyChanged
  {
    private bool myIsEnabled;
    private bool myIsSelected;
    private FilterKind myKind;
    private FilterScope myScope;
    private string myAssemblyMask;
    private string myClassMask;
    private string myFunctionMask;
    private string myAttributeClassMask;

    /// <summary>
    /// A new filter matches everything and is enabled, and IsSelected stays false.
    /// </summary>
    public FilterPresenter(FilterKind kind, FilterScope scope)
    {
      Kind = kind;
      Scope = scope;
      AssemblyMask = "*";
      ClassMask = "*";
      FunctionMask = "*";
      AttributeClassMask = "*";
      IsEnabled = true;
    }

    /// <summary>
    /// The kind is always ExcludeByAttribute; only the class mask and the enabled flag come from
    /// the attribute filter.
    /// </summary>
    public FilterPresenter(AttributeFilter attributeFilter, FilterScope scope)
    {
      Kind = FilterKind.ExcludeByAttribute;
      Scope = scope;
      AssemblyMask = "*";
      ClassMask = "*";
      FunctionMask = "*";
      AttributeClassMask = attributeFilter.ClassMask;
      IsEnabled = attributeFilter.IsEnabled;
    }

    /// <summary>
    /// The caller supplies the kind. The coverage filter's ModuleMask becomes AssemblyMask, and the
    /// attribute mask is set to the wildcard.
    /// </summary>
    public FilterPresenter(CoverageFilter coverageFilter, FilterKind kind, FilterScope scope)
    {
      Kind = kind;
      Scope = scope;
      AssemblyMask = coverageFilter.ModuleMask;
      ClassMask = coverageFilter.ClassMask;
      FunctionMask = coverageFilter.FunctionMask;
      AttributeClassMask = "*";
      IsEnabled = coverageFilter.IsEnabled;
    }

    public FilterKind Kind
    {
      get { return myKind; }
      set
      {
        myKind = value;
        OnPropertyChanged("Kind");
      }
    }

    public FilterScope Scope
    {
      get { return myScope; }
      set
      {
        myScope = value;
        OnPropertyChanged("Scope");
      }
    }

    public string AssemblyMask
    {
      get { return myAssemblyMask; }
      set
      {
        myAssemblyMask = value;
        OnPropertyChanged("AssemblyMask");
      }
    }

    public string ClassMask
    {
      get { return myClassMask; }
      set
      {
        myClassMask = value;
        OnPropertyChanged("ClassMask");
      }
    }

    public string FunctionMask
    {
      get { return myFunctionMask; }
      set
      {
        myFunctionMask = value;
        OnPropertyChanged("FunctionMask");
      }
    }

    public string AttributeClassMask
    {
      get { return myAttributeClassMask; }
      set
      {
        myAttributeClassMask = value;
        OnPropertyChanged("AttributeClassMask");
      }
    }

    /// <summary>
    /// The detail editor and the name converter compare masks with this "*" to decide whether a
    /// mask matches everything.
    /// </summary>
    public string WildcardMask
    {
      get { return "*"; }
    }

    public bool IsEnabled
    {
      get { return myIsEnabled; }
      set
      {
        myIsEnabled = value;
        OnPropertyChanged("IsEnabled");
      }
    }

    /// <summary>
    /// FiltersEditorPresenter listens for changes to this flag to keep at most one filter selected.
    /// </summary>
    public bool IsSelected
    {
      get { return myIsSelected; }
      set
      {
        myIsSelected = value;
        OnPropertyChanged("IsSelected");
      }
    }

    #region INotifyPropertyChanged implementation

    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Object overrides

    /// <summary>
    /// Lists the kind, the scope and the four masks, but not IsEnabled or IsSelected.
    /// </summary>
    public override string ToString()
    {
      return string.Format(
        "Kind:{0} Scope:{1} AssemblyMask:{2} ClassMask:{3} FunctionMask:{4} AttributeClassMask:{5}", 
        myKind, 
        myScope, 
        myAssemblyMask, 
        myClassMask, 
        myFunctionMask, 
        myAttributeClassMask);
    }

    #endregion
  }
}
