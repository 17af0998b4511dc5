/*
 * Wraps the code structure tool window so that its window instance and its code structure browser
 * can be reached through one automation object. Both are set once in the constructor and never
 * change afterwards.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Features.Inspections.CodeStructure;
using System;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.CodeStructure
{
  /// <summary>
  /// Holds the pair built for each tool window instance. That object is the value that the factory
  /// in CodeStructureViewManager returns.
  /// </summary>
  public class CodeStructureToolWindowAutomation : AAutomation
  {
    [NotNull] public readonly ToolWindowInstance ToolWindowInstance;
    [NotNull] public readonly CodeStructureBrowser CodeStructureBrowser;

    public CodeStructureToolWindowAutomation([NotNull] ToolWindowInstance toolWindowInstance,
      [NotNull] CodeStructureBrowser codeStructureBrowser)
    {
      // Null arguments fail at construction, so both public fields can be read later without a
      // null check.
      if (toolWindowInstance == null) throw new ArgumentNullException("toolWindowInstance");
      if (codeStructureBrowser == null) throw new ArgumentNullException("codeStructureBrowser");
      ToolWindowInstance = toolWindowInstance;
      CodeStructureBrowser = codeStructureBrowser;
    }
  }
}
