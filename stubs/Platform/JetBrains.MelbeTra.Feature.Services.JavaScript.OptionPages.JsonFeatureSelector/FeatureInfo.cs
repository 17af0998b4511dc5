// Stand-in for the JavaScript options' row of a feature of JSON files: its id, whether it is on, the masks of the files
// and paths it applies to, its schema (one of the known ones) and feature id; each change is told.
using System.Collections.Generic;
using System.ComponentModel;

namespace JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonFeatureSelector
{
  public class FeatureInfo : INotifyPropertyChanged
  {
    private bool myIsEnabled;
    private string myFileMask;
    private string mySchema;
    private string myPathMask;
    private string myFeatureId;

    public FeatureInfo(string id, bool isEnabled, string fileMask, string schema, string pathMask, string featureId, List<SchemaListItem> knownSchemas)
    {
      Id = id;
      myIsEnabled = isEnabled;
      myFileMask = fileMask;
      mySchema = schema;
      myPathMask = pathMask;
      myFeatureId = featureId;
      KnownSchemas = knownSchemas;
    }

    public string Id { get; }

    public List<SchemaListItem> KnownSchemas { get; }

    public bool IsEnabled { get => myIsEnabled; set => Set(ref myIsEnabled, value, nameof(IsEnabled)); }
    public string FileMask { get => myFileMask; set => Set(ref myFileMask, value, nameof(FileMask)); }
    public string Schema { get => mySchema; set => Set(ref mySchema, value, nameof(Schema)); }
    public string PathMask { get => myPathMask; set => Set(ref myPathMask, value, nameof(PathMask)); }
    public string FeatureId { get => myFeatureId; set => Set(ref myFeatureId, value, nameof(FeatureId)); }

    public event PropertyChangedEventHandler PropertyChanged;

    private void Set<T>(ref T field, T value, string name)
    {
      field = value;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>A schema that a feature may name.</summary>
    public class SchemaListItem
    {
      public SchemaListItem(string name)
      {
        Name = name;
      }

      public string Name { get; }

      public override string ToString() => Name;
    }
  }
}
