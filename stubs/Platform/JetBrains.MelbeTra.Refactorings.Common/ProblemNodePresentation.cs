// Stand-in for the refactoring engine's presentation of a node of a problem a refactoring found (the engine is not
// rebuilt): its problem's node, the fix chosen for it and the nodes that fixing gives under it, whether it is chosen,
// selected, highlighted, enabled or in error, and a text beside it; each change of what it shows is told. Checking it
// presents it anew (a derived presentation says how), unchecking resets it.
using System.Collections.ObjectModel;
using System.ComponentModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Refactorings.Common
{
  public class ProblemNodePresentation : INotifyPropertyChanged
  {
    protected bool myChecked;
    private bool myIsSelected;
    private bool myIsHighlighted;
    private RichText myAdditionalText = "";

    public ProblemNodePresentation()
    {
    }

    public ProblemNodePresentation(ProblemNode problemNode)
    {
      ProblemNode = problemNode;
    }

    public ProblemNode ProblemNode { get; }

    /// <summary>The fix chosen for the problem; none before one is chosen.</summary>
    public FixPresentation FixPresenter { get; set; }

    public ObservableCollection<object> Children { get; } = new ObservableCollection<object>();

    public bool Enabled { get; set; } = true;

    public bool HasError { get; set; }

    public bool IsSelected
    {
      get => myIsSelected;
      set
      {
        myIsSelected = value;
        OnPropertyChanged(nameof(IsSelected));
      }
    }

    public bool IsHiglighted
    {
      get => myIsHighlighted;
      set
      {
        myIsHighlighted = value;
        OnPropertyChanged(nameof(IsHiglighted));
      }
    }

    public RichText AdditionalText
    {
      get => myAdditionalText;
      set
      {
        myAdditionalText = value;
        OnPropertyChanged(nameof(AdditionalText));
      }
    }

    public bool IsChecked
    {
      get => myChecked;
      set
      {
        if (myChecked == value)
          return;
        myChecked = value;
        if (value)
          SetPresentation();
        else
          ResetPresentation();
        OnPropertyChanged(nameof(IsChecked));
      }
    }

    /// <summary>Presents the node as its fix makes it.</summary>
    protected virtual void SetPresentation()
    {
    }

    /// <summary>Presents the node as it was before it was checked.</summary>
    public virtual void ResetPresentation() => DropPresentation();

    /// <summary>Drops what fixing it gave.</summary>
    protected virtual void DropPresentation() => Children.Clear();

    /// <summary>The nodes that the chosen fix gives; none without a fix.</summary>
    protected ObservableCollection<object> ExecuteFix() =>
      FixPresenter == null ? null : new ObservableCollection<object> {FixPresenter};

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
