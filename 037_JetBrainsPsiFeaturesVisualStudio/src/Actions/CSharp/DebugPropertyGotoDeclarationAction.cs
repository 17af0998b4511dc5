/*
 * Adds a debugger object-explorer context-menu command, placed after the copy-value action, that
 * opens the source declaration of a selected debug property's member in a preview tab. Update and
 * Execute both call GetElementToNavigate. It climbs past DebugEnumerableProperty parents to the
 * nearest real parent and reads the type name the debugger reports for it. It then parses that
 * name as a C# reference, resolves it in the data tip's file and looks the member up by the
 * property's name. The zone marker ties these components to the C# language zone.
 */
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Diagnostics;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions.CSharp
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageCSharpZone>
  {
  }

  [Action("DebugProperty.GotoDeclaration", typeof(Strings), nameof(Strings.GotoDeclarationActionText),
    DescriptionResourceName = nameof(Strings.GotoDeclarationActionText))]
  public class DebugPropertyGotoDeclarationAction : IExecutableAction, IInsertAfter<DebuggerObjectExplorerContextMenu, DebugPropertyCopyValueAction>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The action is offered only when a target actually resolves. Execute repeats the same
      // lookup rather than caching it.
      return GetElementToNavigate(context) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var elementToNavigate = GetElementToNavigate(context);
      if (elementToNavigate != null)
      {
        // Tooltip/Watch/Autos/Locals shouldn't disappear without closing data tip 
        var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as IDebugDataTip;
        descriptor?.Terminate();

        // Show in preview tab
        elementToNavigate.Navigate(true, tabOptions: TabOptions.PreviewIfPossible);
      }
    }

    private static IDeclaredElement GetElementToNavigate(IDataContext context)
    {
      var sourceFile = context.GetData(PsiDataConstants.SOURCE_FILE);
      var list = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      // Exactly one selected property is required, so an empty selection, a multi-selection or a
      // missing source file gives no target.
      if (sourceFile == null || list == null || list.Count != 1)
        return null;

      var property = list.First();
      IDebugProperty topMostNotEnumerableParent = property;
      // Example: if A.Parent is an enumerable node E1 and E1.Parent is P, the loop moves to E1 and
      // stops, so P becomes the parent whose type is used.
      while (topMostNotEnumerableParent.Parent is DebugEnumerableProperty)
        topMostNotEnumerableParent = topMostNotEnumerableParent.Parent;

      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as DebugDataTipDescriptor;
      var parentProperty = topMostNotEnumerableParent.Parent as DebugProperty2;
      // The descriptor supplies the file to resolve in, and the DebugProperty2 parent supplies the
      // declaring type's name. Both are required.
      if (descriptor == null || parentProperty == null)
        return null;

      // An empty or whitespace type name from the debugger cannot be parsed, so it ends the
      // lookup.
      var typeName = parentProperty.OriginalDebugPropertyInfo.bstrType;
      if (typeName.IsNullOrWhitespace())
        return null;

      try
      {
        var reference =
          CSharpElementFactory.GetInstance(sourceFile.PsiModule).CreateReferenceName(typeName);
        var file = descriptor.Context.GetContainingFile();
        if (file != null)
        {
          // Binding the parsed name as a sandbox child of the data tip's file makes it resolve in
          // that file's context.
          reference.SetResolveContextForSandBox(file, SandBoxContextType.Child);
          if (reference.Reference.Resolve().DeclaredElement is ITypeElement typeElement)
          {
            var memberName = property.GetName();
            // Only the first member enumerated under the property's name is used, so with several
            // matches the others are ignored.
            var member = typeElement.EnumerateMembers(memberName, true).FirstOrDefault();
            if (member != null)
              return member;
          }
        }
      }
      catch (ElementFactoryException)
      {
        return null;
      }

      return null;
    }

  }
}
