/*
 * Tests that TransformJsToTsAction is offered only when the selected expression belongs to a
 * TypeScript file, and that running it passes the solution and a user-chosen search domain to the
 * TransformerManager. Data rules on DataContexts supply the selected expression, the solution and
 * a component container that holds the searching host. The expression rule's lambda captures the
 * local variable, so reassigning it changes what later Update calls see. The order matters: Update
 * on JavaScript, switch the selection, Update on TypeScript, Execute, then check the manager's
 * record.
 */
using System.IO;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.JavaScript.js2tsTools;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl.TypeScript;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.Web.UIInteractive.Internal.js2tsTools;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Tests
{
  public class TransformJsToTsActionTests
  {
    /// <summary>
    /// A valid source file named "app.ts" with no module and no project file. The test adds a
    /// language to each instance separately.
    /// </summary>
    private sealed class SourceFile : IPsiSourceFile
    {
      public string DisplayName => "app.ts";
      public IPsiModule PsiModule => null;
      public IProjectFile ProjectFile => null;
      public bool IsValid() => true;
    }

    /// <summary>
    /// Implements both the source file tree and the expression, so the same object can be returned
    /// as the selected expression. Its text is "x" and its document ranges are invalid.
    /// </summary>
    private sealed class FileTree : ISourceFileTree, IExpression
    {
      public IPsiSourceFile SourceFile { get; } = new SourceFile();
      public ITreeNode Parent => null;
      public string GetText() => "x";
      public DocumentRange GetDocumentRange(ITreeNode node) => DocumentRange.InvalidRange;
      public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
      public IFile GetInjectedFile(PsiLanguageType language, DocumentRange range) => null;
    }

    // The IDE's advanced search asks the user for a scope; here the user takes the context's first one, or cancels.
    private sealed class SearchingHost : IAdvancedSearchingHost
    {
      /// <summary>
      /// False by default, so the host returns a real scope. Setting it to true makes SelectScope
      /// return null.
      /// </summary>
      public bool Cancel;

      /// <summary>
      /// Takes the first user-selectable variant of the context (argument false) and returns its
      /// search domain.
      /// </summary>
      public ISearchDomain SelectScope(ISearchDomainContext searchDomainContext) =>
        Cancel ? null : searchDomainContext.GetUserSelectableVariants(false)[0].SearchDomain;
    }

    [Test]
    public void TheSelectedTypeScriptExpressionsSolutionIsTransformedInTheScopeTheUserChose()
    {
      // Bounds the data rules and both component containers; it is terminated at the end of the
      // test.
      var lifetime = new LifetimeDefinition();
      var javaScript = new FileTree();
      javaScript.SourceFile.AddLanguage(new JavaScriptLanguage());
      var file = new FileTree();
      file.SourceFile.AddLanguage(new TypeScriptLanguage());
      // Starts on the JavaScript tree. The rule below reads this variable on each call, so the
      // assignment further down switches the expression that the action sees.
      var selected = javaScript;
      var host = new SearchingHost();
      var manager = new TransformerManager();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "web.sln")), null, null, null, null);
      // Registers the manager in the solution's container, which is how the action's work is
      // recorded for the assertions below.
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(manager));
      var dataContexts = new DataContexts();
      dataContexts.RegisterDataRule(lifetime.Lifetime, "Expression", PsiDataConstants.SELECTED_EXPRESSION, _ => (IExpression) selected);
      dataContexts.RegisterDataRule(lifetime.Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) solution);
      dataContexts.RegisterDataRule(lifetime.Lifetime, "Components", DataContextComponentsEx.ComponentContainer,
        _ => (IComponentContainer) new ComponentContainer(lifetime.Lifetime, "Shell").Register(host));
      var action = new TransformJsToTsAction();

      // The action system shows the action where the update says (on a TypeScript expression only), and runs it on the
      // user's click.
      Assert.That(action.Update(dataContexts.Empty, new ActionPresentation(), null), Is.False, "a JavaScript expression");
      selected = file;
      Assert.That(action.Update(dataContexts.Empty, new ActionPresentation(), null), Is.True);
      action.Execute(dataContexts.Empty, null);
      // Exactly one transform is recorded, carrying the same solution as the data context and the
      // non-null domain that the host picked.
      Assert.That(manager.Transformed, Has.Count.EqualTo(1));
      Assert.That(manager.Transformed[0].Solution, Is.SameAs(solution));
      Assert.That(manager.Transformed[0].SearchDomain, Is.Not.Null);
      lifetime.Terminate();
    }
  }
}
