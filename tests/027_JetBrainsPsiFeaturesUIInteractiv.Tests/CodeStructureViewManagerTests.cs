/*
 * Checks that CodeStructureViewManager, created by reflection as the solution's component
 * container would create it, registers content for the code structure tool window. Showing the
 * descriptor's window class yields a CodeStructureToolWindowAutomation. That content is bound to
 * the same browser and to the shown instance, and the instance becomes active.
 */
using System;
using System.IO;
using JetBrains.Application.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Inspections.CodeStructure;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Inspections.CodeStructure;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class CodeStructureViewManagerTests
  {
    [Test]
    public void TheFileStructureWindowShowsTheBrowserOfTheSolutionItIsOpenedIn()
    {
      var lifetime = new LifetimeDefinition();
      // A solution element with a temporary .sln path and null remaining arguments, enough to
      // carry a component container.
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "structure.sln")), null, null, null, null);
      // The solution's container holds a SolutionOwner before the manager is made.
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(new SolutionOwner()));
      var toolWindows = new ToolWindowManager();
      var descriptor = new CodeStructureToolWindowDescriptor();
      var browser = new CodeStructureBrowser();

      // The solution's container creates the component, which registers the window's content.
      var type = typeof(CodeStructureToolWindowAutomation).Assembly
        .GetType("JetBrains.PsiFeatures.UIInteractive.Features.Inspections.CodeStructure.CodeStructureViewManager");
      // The arguments match the constructor in order: lifetime, solution, tool window manager,
      // descriptor and browser. The registration happens here, with no further call.
      Activator.CreateInstance(type, lifetime.Lifetime, solution, toolWindows, descriptor, browser);

      // Show(true) activates the instance, which the Active check below expects.
      var instance = toolWindows.Classes[descriptor].Show(true);
      var content = (CodeStructureToolWindowAutomation) instance.Content;
      Assert.That(content.CodeStructureBrowser, Is.SameAs(browser));
      Assert.That(content.ToolWindowInstance, Is.SameAs(instance));
      Assert.That(instance.Active.Value, Is.True);
      lifetime.Terminate();
    }
  }
}
