// Stand-in for the live templates engine's descriptor of the storage of a kind of template (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Storages
{
  public class TemplateStorageDescriptor
  {
    public TemplateStorageDescriptor(string defaultTemplateText)
    {
      DefaultTemplateText = defaultTemplateText;
    }

    public string DefaultTemplateText { get; }
  }
}
