/*
 * Edits one filter's settings in a dialog and writes them back to the given FilterPresenter only
 * when the save command runs. The constructor copies kind, scope and masks into its own fields, so
 * edits stay local until SaveFilterCommandHandler copies all of them back and sets DialogResult to
 * true. Each mask setter stores the value, raises PropertyChanged and re-evaluates the save
 * command before it throws on empty input. Changes to Kind and NameFilterDetailedMode also
 * re-evaluate whether the detailed-mode command is available.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters
{
  using System;
  using System.ComponentModel;
  using System.Windows.Input;

  using JetBrains.Annotations;
  using JetBrains.Application.UI.Commands;
  using JetBrains.Application.UI.Help;
  using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;

  public class FilterDetailsEditorPresenter : IFilterDetailsEditorPresenter, INotifyPropertyChanged
  {
    private readonly bool myIsNewFilter;
    private FilterKind myKind;
    private FilterScope myScope;
    private string myAssemblyMask;
    private string myClassMask;
    private string myFunctionMask;
    private string myAttributeClassMask;
    private bool myNameFilterDetailedMode;

    private readonly bool mySolutionIsOpened;
    private readonly HelpSystem myHelpSystem;

    /// <summary>
    /// Stays null until a save, which sets it to true; nothing in this class sets it to false.
    /// </summary>
    private bool? myDialogResult;

    private readonly DelegateCommand mySaveFilter;
    private readonly DelegateCommand myReadMore;
    private readonly DelegateCommand myTurnOnNameFilterDetailedMode;

    private const string ReadMoreHelpKeyword = "dotCover__Setting_up_Coverage_Filters";

    /// <summary>
    /// The filter being edited is written only in SaveFilterCommandHandler, so closing the dialog
    /// without saving leaves it unchanged.
    /// </summary>
    private readonly FilterPresenter myOriginalFilter;

    public FilterDetailsEditorPresenter(
      [NotNull] FilterPresenter filter, 
      bool isNewFilter, 
      bool solutionIsOpened, 
      HelpSystem helpSystem)
    {
      myIsNewFilter = isNewFilter;
      mySolutionIsOpened = solutionIsOpened;
      myHelpSystem = helpSystem;

      myOriginalFilter = filter;
      myKind = filter.Kind;
      myScope = filter.Scope;
      // Masks that do not apply to the kind get the wildcard: Include and Exclude take the
      // attribute mask as "*", and ExcludeByAttribute takes all three name masks as "*".
      switch (myKind)
      {
        case FilterKind.Include:
        case FilterKind.Exclude:
          myAssemblyMask = filter.AssemblyMask;
          myClassMask = filter.ClassMask;
          myFunctionMask = filter.FunctionMask;
          myAttributeClassMask = filter.WildcardMask;
          break;

        case FilterKind.ExcludeByAttribute:
          myAssemblyMask = filter.WildcardMask;
          myClassMask = filter.WildcardMask;
          myFunctionMask = filter.WildcardMask;
          myAttributeClassMask = filter.AttributeClassMask;
          break;
      }

      // Detailed mode starts on when the class or method mask is narrowed. For example, class
      // "Foo" with method "*" gives true, while class "*" with method "*" gives false; an
      // attribute filter always starts with false.
      myNameFilterDetailedMode = myClassMask != filter.WildcardMask || myFunctionMask != filter.WildcardMask;

      mySaveFilter = new DelegateCommand(SaveFilterCommandHandler, FilterIsValid);
      myReadMore = new DelegateCommand(ReadMoreCommandHandler);
      // Can run only while detailed mode is off and the kind is not ExcludeByAttribute. It can
      // only switch the mode on, and no command here switches it back off.
      myTurnOnNameFilterDetailedMode = new DelegateCommand(
        () => NameFilterDetailedMode = true, 
        () => !myNameFilterDetailedMode && myKind != FilterKind.ExcludeByAttribute);
    }

    /// <summary>
    /// Include and Exclude need all three name masks to be non-empty, while ExcludeByAttribute
    /// needs only the attribute mask. Any other kind is never valid, so save stays disabled.
    /// </summary>
    private bool FilterIsValid()
    {
      switch (myKind)
      {
        case FilterKind.Include:
        case FilterKind.Exclude:
          return
            !string.IsNullOrEmpty(myFunctionMask) &&
            !string.IsNullOrEmpty(myClassMask) &&
            !string.IsNullOrEmpty(myAssemblyMask);

        case FilterKind.ExcludeByAttribute:
          return !string.IsNullOrEmpty(myAttributeClassMask);
      }

      return false;
    }

    public bool IsNewFilter
    {
      get { return myIsNewFilter; }
    }

    public FilterKind Kind
    {
      get { return myKind; }
      set
      {
        myKind = value;
        OnPropertyChanged("Kind");
        // Both command predicates read myKind, so both must be re-evaluated after a change.
        mySaveFilter.RaiseCanExecuteChanged();
        myTurnOnNameFilterDetailedMode.RaiseCanExecuteChanged();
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
        mySaveFilter.RaiseCanExecuteChanged();

        // The empty value is already stored and the save command already disabled when the
        // exception leaves the setter, so the field does not keep the previous value.
        if (string.IsNullOrEmpty(value))
          throw new ApplicationException("Assembly name can't be empty");
      }
    }

    public string ClassMask
    {
      get { return myClassMask; }
      set
      {
        myClassMask = value;
        OnPropertyChanged("ClassMask");
        mySaveFilter.RaiseCanExecuteChanged();

        if (string.IsNullOrEmpty(value))
          throw new ApplicationException("Class name can't be empty");
      }
    }

    public string FunctionMask
    {
      get { return myFunctionMask; }
      set
      {
        myFunctionMask = value;
        OnPropertyChanged("FunctionMask");
        mySaveFilter.RaiseCanExecuteChanged();

        if (string.IsNullOrEmpty(value))
          throw new ApplicationException("Method name can't be empty");
      }
    }

    public string AttributeClassMask
    {
      get { return myAttributeClassMask; }
      set
      {
        myAttributeClassMask = value;
        OnPropertyChanged("AttributeClassMask");
        mySaveFilter.RaiseCanExecuteChanged();

        if (string.IsNullOrEmpty(value))
          throw new ApplicationException("Attribute name can't be empty");
      }
    }

    public bool NameFilterDetailedMode
    {
      get { return myNameFilterDetailedMode; }
      // Private, so only the TurnOnNameFilterDetailedMode command changes it after construction.
      private set
      {
        myNameFilterDetailedMode = value;
        OnPropertyChanged("NameFilterDetailedMode");
        myTurnOnNameFilterDetailedMode.RaiseCanExecuteChanged();
      }
    }

    public bool SolutionIsOpened
    {
      get { return mySolutionIsOpened; }
    }

    public bool? DialogResult
    {
      get { return myDialogResult; }
      private set
      {
        myDialogResult = value;
        OnPropertyChanged("DialogResult");
      }
    }

    public ICommand SaveFilter
    {
      get { return mySaveFilter; }
    }

    public ICommand ReadMore
    {
      get { return myReadMore; }
    }

    public ICommand TurnOnNameFilterDetailedMode
    {
      get { return myTurnOnNameFilterDetailedMode; }
    }

    /// <summary>
    /// All six fields are copied whatever the kind, so masks that do not apply go back as the
    /// wildcards the constructor set. For example, saving an ExcludeByAttribute filter writes "*"
    /// to the assembly, class and method masks.
    /// </summary>
    private void SaveFilterCommandHandler()
    {
      myOriginalFilter.Kind = myKind;
      myOriginalFilter.Scope = myScope;
      myOriginalFilter.AssemblyMask = myAssemblyMask;
      myOriginalFilter.ClassMask = myClassMask;
      myOriginalFilter.FunctionMask = myFunctionMask;
      myOriginalFilter.AttributeClassMask = myAttributeClassMask;

      DialogResult = true;
    }

    private void ReadMoreCommandHandler()
    {
      // Opens the help topic named by ReadMoreHelpKeyword, using the default HelpKind.
      myHelpSystem.ShowHelp(ReadMoreHelpKeyword, default(HelpSystem.HelpKind), "dotcover");
    }

    #region INotifyPropertyChanged implementation

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }
}
