// Stand-in for the refactoring engine's presentation of a fix of a problem (the engine is not rebuilt): its text, the
// text chosen, the problem's presentation it fixes, and whether it is chosen, which it tells.
using System.ComponentModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Refactorings.Common
{
  public class FixPresentation : INotifyPropertyChanged
  {
    private bool myIsChecked;

    public FixPresentation(FixNode node, ProblemNodePresentation callPresentation)
    {
      Node = node;
      CallPresentation = callPresentation;
      Text = node?.Text;
    }

    public FixNode Node { get; }

    public ProblemNodePresentation CallPresentation { get; }

    public RichText Text { get; set; }

    public RichText SelectedText { get; set; }

    public bool IsChecked
    {
      get => myIsChecked;
      set
      {
        if (myIsChecked == value)
          return;
        myIsChecked = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
