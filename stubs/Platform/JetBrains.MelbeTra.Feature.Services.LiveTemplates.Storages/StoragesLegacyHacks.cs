// Stand-in for the live templates engine's descriptors of the storages of each kind of template (an engine, not
// rebuilt): the text a new template of the kind starts with.
using JetBrains.Application;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Storages
{
  [ShellComponent]
  public class StoragesLegacyHacks
  {
    public TemplateStorageDescriptor GetDescriptor(TemplateApplicability applicability) =>
      new TemplateStorageDescriptor(applicability == TemplateApplicability.SURROUND ? "$SELECTION$" : "");
  }
}
