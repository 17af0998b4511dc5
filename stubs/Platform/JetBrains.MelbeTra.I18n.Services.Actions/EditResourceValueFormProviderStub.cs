// Stand-in for the localization engine's provider of the form that edits a resource's value (an engine, not rebuilt):
// with no interactive UI no form is shown.
using JetBrains.Application;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.I18n.Services.Actions
{
  [ShellComponent]
  public class EditResourceValueFormProviderStub
  {
    public virtual void Show(IResourceItemDeclaredElement element)
    {
    }
  }
}
