// Stand-in for the IDE integration's monitor of Visual Studio's JSON schema selector for Visual Studio 2013-2017 (a base
// layer, not rebuilt): made with the services the real one watches text views with; it tells Visual Studio's schema
// dropdown by its element's type, and no type of those versions is known here.
using System;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.TextControl.WinFormsImpl;
using Microsoft.VisualStudio.Editor;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs12.TextControl.Json
{
  public class JsonSchemaSelectorMonitor
  {
    public JsonSchemaSelectorMonitor(TextControlManager textControlManager, Lifetime lifetime,
      Lazy<IVsEditorAdaptersFactoryService> vsEditorAdaptersFactoryService, ISolution solution, IJsonSchemaManager schemaManager,
      IShellLocks locks, MapTextControlIdsToTextViews mapTextControlIdsToTextViews)
    {
    }

    /// <summary>Whether the element of a text view is Visual Studio's JSON schema dropdown.</summary>
    public bool IsJsonDropdown(object element) => element != null && IsJsonDropdownType(element.GetType());

    protected virtual bool IsJsonDropdownType(Type type) => false;
  }
}
