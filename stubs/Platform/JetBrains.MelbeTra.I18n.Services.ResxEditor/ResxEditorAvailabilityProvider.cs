// Stand-in for the localization engine's answer whether its editor of resource files is offered (an engine, not
// rebuilt): not without the interactive UI.
using JetBrains.Application;

namespace JetBrains.MelbeTra.I18n.Services.ResxEditor
{
  [ShellComponent]
  public class ResxEditorAvailabilityProvider
  {
    public virtual bool IsResxEditorAvailable() => false;
  }
}
