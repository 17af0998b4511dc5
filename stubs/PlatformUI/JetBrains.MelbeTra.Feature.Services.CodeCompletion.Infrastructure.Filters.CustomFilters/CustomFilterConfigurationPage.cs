// Stand-in for the language engine's base of a page that sets up a filter of code completion (an engine, not rebuilt):
// the dialog that holds the page enables its OK button as the page says and asks the page to validate on OK.
using System.ComponentModel;
using System.Windows.Controls;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters.CustomFilters
{
  public class CustomFilterConfigurationPage : UserControl, INotifyPropertyChanged
  {
    private bool myIsOkButtonEnabled;

    /// <summary>The filter the page edits; a page of its own (XAML's base) edits none.</summary>
    public virtual ICustomCompletionFilter Filter => null;

    public bool IsOkButtonEnabled
    {
      get => myIsOkButtonEnabled;
      set
      {
        myIsOkButtonEnabled = value;
        OnPropertyChanged(nameof(IsOkButtonEnabled));
      }
    }

    /// <summary>Whether the page's input may be taken; the dialog stays open when not.</summary>
    public virtual bool Validate() => true;

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
