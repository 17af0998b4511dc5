/*
 * Registers a factory for the code structure tool window when the solution component is created.
 * The factory wraps each tool window instance, together with the shared browser, in a
 * CodeStructureToolWindowAutomation.
 */
using JetBrains.ProjectModel;
using JetBrains.Lifetimes;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.MelbeTra.Features.Inspections.CodeStructure;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.CodeStructure
{
  [SolutionComponent]
  class CodeStructureViewManager
  {
    public CodeStructureViewManager(
      Lifetime lifetime,
      ISolution solution,
      ToolWindowManager toolWindowManager,
      CodeStructureToolWindowDescriptor toolWindowDescriptor,
      CodeStructureBrowser codeStructureBrowser
      )
    {
      // Registration happens only when the solution owner reports IsRealSolutionOwner; otherwise
      // no factory is registered. The registration is tied to the component lifetime, so it ends
      // when that lifetime ends.
      if (solution.GetComponent<ISolutionOwner>().IsRealSolutionOwner)
        toolWindowManager.Classes[toolWindowDescriptor].RegisterInstance(lifetime, null, null, 
          (lifeTwi, twi) => {
          return new CodeStructureToolWindowAutomation(twi, codeStructureBrowser);
        });
    }
  }
}
