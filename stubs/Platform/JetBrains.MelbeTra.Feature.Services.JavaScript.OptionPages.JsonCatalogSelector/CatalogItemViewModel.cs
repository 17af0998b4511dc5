// Stand-in for the JavaScript options' row of a catalog of JSON schemas: its address, and whether it is checked (the
// catalog's being on).
using System.ComponentModel;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonCatalogSelector
{
  public class CatalogItemViewModel : INotifyPropertyChanged
  {
    public CatalogItemViewModel(CatalogInfo catalogInfo)
    {
      CatalogInfo = catalogInfo;
    }

    public CatalogInfo CatalogInfo { get; }

    public string Source => CatalogInfo.Source;

    public bool IsChecked
    {
      get => CatalogInfo.IsEnabled;
      set
      {
        CatalogInfo.IsEnabled = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
