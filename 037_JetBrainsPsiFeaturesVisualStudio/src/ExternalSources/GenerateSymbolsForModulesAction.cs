/*
 * Generates symbols for the assemblies selected in the list view that currently has keyboard
 * focus, read through Win32 list-view calls. Update enables the action only when a debug program
 * and a generator that can generate are present and a selected module has an empty symbol column.
 * Execute takes every selected module path, parses it, and passes the valid paths with the debug
 * program to the external sources PDB generator.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Interop.WinApi;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Feature.Services.ExternalSource;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.ExternalSources
{
  [Action(typeof(Strings), nameof(Strings.LoadSymbolsWithMelbeTraDecompilerActionText))]
  public class GenerateSymbolsForModulesAction : IExecutableAction
  {
    /// <summary>
    /// Column indexes read by ListViewUtil.GetText for each selected row: the module path and the
    /// symbol path.
    /// </summary>
    private const int ModulePathColumnIndex = 2;
    private const int PdbPathColumnIndex = 6;

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var debugProgram = context.TryGetComponent<IDebugProgram>();
      var generator = context.TryGetComponent<IExternalSourcesPdbGenerator>();
      return debugProgram != null && generator != null && generator.CanGenerate() && GetSelectedModules(true).Count > 0;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var debugProgram = context.TryGetComponent<IDebugProgram>();
      var generator = context.TryGetComponent<IExternalSourcesPdbGenerator>();
      if (debugProgram == null || generator == null || !generator.CanGenerate())
        return;

      // Get the assembly paths that belong to the selected modules
      var modulePaths = GetSelectedModules(false);
      var assemblyPaths = new List<FileSystemPath>();
      foreach (var assembly in modulePaths)
      {
        var fsp = FileSystemPath.TryParse(assembly);
        if (fsp != FileSystemPath.Empty)
          assemblyPaths.Add(fsp);
      }

      if (assemblyPaths.Count == 0)
        return;

      // And generate symbols for all of them
      generator.EnableDebuggingForAssemblies(assemblyPaths, debugProgram);
    }

    /// <summary>
    /// Walks the selection by asking for the next selected index, starting from -1, at most the
    /// reported count times. It returns an empty list when nothing has focus or nothing is
    /// selected.
    /// </summary>
    private static unsafe IList<string> GetSelectedModules(bool onlyWithoutSymbols)
    {
      var modulesPanel = User32Dll.GetFocus();

      var selectedItems = new List<string>();

      // Focus may not be in Modules tool window
      if (modulesPanel == null)
        return selectedItems;

      var selectedItemCount = ListViewUtil.GetSelectedCount(modulesPanel);
      if (selectedItemCount <= 0)
        return selectedItems;

      var selectedItem = -1;
      for (var i = 0; i < selectedItemCount; i++)
      {
        selectedItem = ListViewUtil.GetNextSelectedItemIndex(modulesPanel, selectedItem);
        if (selectedItem == -1) continue;

        var path = ListViewUtil.GetText(modulesPanel, selectedItem, ModulePathColumnIndex);
        if (path == null)
          continue;

        // Only Update passes true and skips rows with a symbol path; Execute also includes modules
        // that already have one.
        if (onlyWithoutSymbols && !string.IsNullOrEmpty(ListViewUtil.GetText(modulesPanel, selectedItem, PdbPathColumnIndex)))
          continue;

        selectedItems.Add(path);
      }

      return selectedItems;
    }
  }
}
