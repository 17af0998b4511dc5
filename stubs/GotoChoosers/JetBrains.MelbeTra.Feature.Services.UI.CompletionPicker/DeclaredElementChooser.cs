// Stand-in for the IDE's chooser of a declared element by its name: the settings of the completion picker that shows
// it (039's), filled with the model of the go-to completion it makes, and the tree of a namespace's elements found.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker
{
  public abstract class DeclaredElementChooser
  {
    private readonly LibrariesFlag myLibrariesFlag;
    protected ICompletionGotoController myCompletionController;

    protected DeclaredElementChooser(ISolution solution, LibrariesFlag librariesFlag, PsiLanguageType language,
      Func<ICompletionGotoController> createCompletionController, Lifetime lifetime)
    {
      Solution = solution;
      myLibrariesFlag = librariesFlag;
      Language = language;
      Lifetime = lifetime;
      Settings = new JetBrains.PsiFeatures.UIInteractive.Core.Controls.CompletionPickerSettings();
      lifetime.OnTermination(Settings.Dispose);
      CompletionItemsPassFilter = new Property<Func<IDeclaredElement, bool>>(lifetime, "DeclaredElementChooser.CompletionItemsPassFilter", element => true);
      Settings.ExpandPickerItem.Advise(lifetime, args => args.Out = GetItems(args.In as INamespace).Where(Filter).Cast<object>().ToList());
      InitCompletion(createCompletionController);
    }

    public ISolution Solution { get; }

    public PsiLanguageType Language { get; }

    public Lifetime Lifetime { get; }

    public JetBrains.PsiFeatures.UIInteractive.Core.Controls.CompletionPickerSettings Settings { get; }

    /// <summary>Which elements found the completion offers.</summary>
    protected IProperty<Func<IDeclaredElement, bool>> CompletionItemsPassFilter { get; }

    /// <summary>The scope of the solution's symbols, the libraries' too where the chooser looks in them.</summary>
    protected ISymbolScope GetDeclarationsCache() =>
      Solution.GetPsiServices().Symbols.GetSymbolScope(myLibrariesFlag == LibrariesFlag.SolutionOnly ? LibrarySymbolScope.NONE : LibrarySymbolScope.FULL, true);

    /// <summary>The types found by the completion whose namespace is the one given (the root one for none).</summary>
    protected IEnumerable<IDeclaredElement> GetItems(INamespace namespaze) =>
      myCompletionController.Model.Items.Select(item => OccurrenceUtil.GetDeclaredElement(item.Key as IOccurrence)).OfType<ITypeElement>()
        .Where(type => CompletionItemsPassFilter.Value(type) && (type.GetContainingNamespace()?.QualifiedName ?? "") == (namespaze?.QualifiedName ?? ""));

    /// <summary>Whether the tree of the chooser shows the element.</summary>
    protected virtual bool Filter(IDeclaredElement element) => true;

    /// <summary>Makes the completion's controller and gives its model to the picker's settings.</summary>
    protected virtual void InitCompletion(Func<ICompletionGotoController> createCompletionController)
    {
      myCompletionController = createCompletionController();
      Settings.CompletionModel.Value = myCompletionController.Model;
    }
  }
}
