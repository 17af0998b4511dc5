// Stand-in for the JavaScript options' catalog of JSON schemas as the options page lists it: its address, whether it is
// on, and its place.
using System.ComponentModel;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonCatalogSelector
{
  public class CatalogInfo : INotifyPropertyChanged
  {
    private bool myIsEnabled;

    public CatalogInfo(string source, bool isEnabled, int priority)
    {
      Source = source;
      myIsEnabled = isEnabled;
      Priority = priority;
    }

    public string Source { get; set; }

    public bool IsEnabled
    {
      get => myIsEnabled;
      set
      {
        myIsEnabled = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
      }
    }

    public int Priority { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
