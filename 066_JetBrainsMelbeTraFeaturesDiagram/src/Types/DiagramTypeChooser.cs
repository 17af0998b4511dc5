/*
 * Lets the user pick a type through a completion list and put it on the dependency diagram. The
 * list comes from an AddOrNavigateDeclaredElementController made by a factory that is handed to
 * the base class. When a completion item is translated, the handler resolves it to a type element
 * under a read lock. If the descriptor already shows that type it navigates to it, otherwise it
 * adds it.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  /// По сути своей представляет некий диалог: нужно ввести имя нужного класса в поле выбора
  /// Потом в автокомплишн полбо выбирается класс, добавляется в модель и перерисовывается диаграмма
  public class DiagramTypeChooser : DeclaredElementChooser
  {
    readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;

    /// <summary>
    /// The lambda captures the constructor arguments, so the controller is built only when the
    /// factory is called.
    /// </summary>
    public DiagramTypeChooser(TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor, Lifetime lifetime, ISolution solution,
      LibrariesFlag librariesFlag, PsiLanguageType language, IShellLocks locks)
      : base(solution, librariesFlag, language, () => CreateCompletionController(lifetime, solution, librariesFlag, locks, typeDependenciesDiagramDescriptor), lifetime)
    {
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
    }

    [CanBeNull]
    public ITypeElement TryGetTypeElement([NotNull] string sFqName)
    {
      // The parameter is annotated NotNull, and this check still enforces it at run time.
      if (sFqName == null) throw new ArgumentNullException("sFqName");

      var serializer = LanguageManager.Instance.GetService<Feature.Services.Util.ITypeAnchorSerializer>(Language);
      var typeAnchor = serializer.Deserialize(sFqName);
      // A string the serializer cannot read gives a null anchor, so the method returns null
      // without touching the cache.
      if (typeAnchor == null)
        return null;

      var declCache = GetDeclarationsCache();
      // The anchor is written out again in CLR name form, because the declarations cache looks
      // types up by that name.
      return declCache.GetTypeElementByCLRName(new Feature.Services.Util.CLRTypeAnchorSerializer().Serialize(typeAnchor, declCache));
    }

    [NotNull]
    private static GotoTypeController CreateCompletionController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks,
    TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
    {
      // The returned controller gets the descriptor, so its items can add types to this diagram or
      // navigate to them there.
      return new AddOrNavigateDeclaredElementController(typeDependenciesDiagramDescriptor, lifetime, solution, librariesFlag, locks);
    }

    protected override bool Filter(IDeclaredElement element)
    {
      var namespaze = element as INamespace;
      // Elements that are not namespaces always pass; a namespace passes only if GetItems yields
      // at least one item, so empty namespaces are hidden.
      return namespaze == null || GetItems(namespaze).Any();
    }


    //вызывается при отображении окна с выбором
    protected override void InitCompletion(Func<ICompletionGotoController> FCreateCompletionController)
    {
      myCompletionController = FCreateCompletionController();
      // Automatic switching of the libraries flag is turned off, so the flag given to the
      // constructor stays in force.
      myCompletionController.LibrariesFlagAutoSwitch = false;
      //устанавливает значение свойства как функцию по фильтрации типов
      CompletionItemsPassFilter.Value = element => !(element is INamespace);
      Settings.CompletionModel.Value = myCompletionController.Model;
      // The subscription lives as long as the chooser's Lifetime.
      Settings.TranslateCompletionItem.Advise(Lifetime, args =>
      {
        var declaredElementOccurrence = args.In.Key as DeclaredElementOccurrence;
        // Only occurrence keys can be resolved to a declared element below; any other key fails
        // this assertion.
        Assertion.AssertNotNull(declaredElementOccurrence, "Should be declaredelementOccurrence");

        // The work runs now or is queued under a read lock, and the queued work is bound to the
        // solution's lifetime.
        IShellLocksEx.ExecuteOrQueueReadLock(Shell.Instance.Locks, Solution.GetLifetime(), "DiagramCompletion", () =>
        {
          ITypeElement typeElement;
          // Reading the declared element and the descriptor's displayed elements is done inside
          // the read lock cookie.
          using (ReadLockCookie.Create())
          {
            //взятие класса из occurrence контейнера
            typeElement = OccurrenceUtil.GetDeclaredElement(declaredElementOccurrence) as ITypeElement;
            Assertion.AssertNotNull(typeElement, "Got not-typeElement from the TypeCHooser");
            //проверка отображения элемента типа на диаграмме
            if (myTypeDependenciesDiagramDescriptor.DisplayedElements.Contains(typeElement))
            {
              //если есть фокильнуть на ноду с элементом
              myTypeDependenciesDiagramDescriptor.Navigate(typeElement);
            }
            else
            {
              //иначе добавить
              myTypeDependenciesDiagramDescriptor.AddTypeElements(new []{typeElement});
            }
            //завершение команды
            args.Out = string.Empty;
          }
        });
      });
    }
  }
}
