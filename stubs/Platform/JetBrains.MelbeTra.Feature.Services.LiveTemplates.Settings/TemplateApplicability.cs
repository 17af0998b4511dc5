// Stand-in for the live templates engine's kinds of templates and the places a list of templates is shown in (an
// engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings
{
  public enum TemplateApplicability
  {
    NORMAL,
    SURROUND,
    FILE,
    SurroundWith,
    InEditor,
    InLiveTemplatesWindow,
    InLiveTemplatesTabView,
    LiveTemplates,
    Surround
  }
}
