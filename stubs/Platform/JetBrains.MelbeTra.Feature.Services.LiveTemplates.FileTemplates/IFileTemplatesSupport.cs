// Stand-in for the live templates engine's support of file templates in a language (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.FileTemplates
{
  public interface IFileTemplatesSupport
  {
  }
}
