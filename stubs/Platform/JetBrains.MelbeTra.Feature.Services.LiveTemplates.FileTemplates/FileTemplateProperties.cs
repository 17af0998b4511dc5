// Stand-in for the live templates engine's properties of a file template (an engine, not rebuilt): the name and the
// extension of the file it makes, kept in the template's properties.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.FileTemplates
{
  public static class FileTemplateProperties
  {
    public static readonly Property FileName = new Property("FileName");

    public static readonly Property Extension = new Property("Extension");

    public sealed class Property
    {
      private readonly string myName;

      public Property(string name) => myName = name;

      /// <summary>Empty when the template has none.</summary>
      public string Get(Template template) => template.Properties.TryGetValue(myName, out var value) ? value : "";

      public void Set(Template template, string value) => template.Properties[myName] = value;
    }
  }
}
