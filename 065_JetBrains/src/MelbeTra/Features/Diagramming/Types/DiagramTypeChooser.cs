/*
 * Runs a type picker for the type dependencies diagram. The base chooser gets a factory that
 * builds a completion controller tied to the diagram descriptor. InitCompletion invokes that
 * factory, hides namespaces from the completion list and binds the controller's model to the
 * control's settings. When the user picks an item, the chosen type is added to the diagram under a
 * read lock, or navigated to if it is already shown. TryGetTypeElement turns a serialized type
 * name back into a type element through the declarations cache.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    public class DiagramTypeChooser : DeclaredElementChooser
    {
        private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;

        /// <summary>
        /// The factory lambda captures its arguments, so the controller is built only when the
        /// factory is invoked, not in this constructor.
        /// </summary>
        public DiagramTypeChooser(TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor,[NotNull] Lifetime lifetime, [NotNull] ISolution solution, LibrariesFlag libraries, [NotNull] PsiLanguageType language,[NotNull] Application.Threading.IShellLocks locks, IMainWindowPopupWindowContext mainWindowPopupWindowContext)
            : base(solution, null, libraries, language, () => CreateCompletionController(lifetime, solution, libraries, typeDependenciesDiagramDescriptor, mainWindowPopupWindowContext), lifetime)
        {
            myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
        }

        [CanBeNull]
        public ITypeElement TryGetTypeElement([NotNull] string sFqName)
        {
            // A null name throws, while a name the language's anchor serializer cannot parse
            // returns null.
            if (sFqName == null)
            {
                throw new ArgumentNullException("sFqName");
            }
            // The name is parsed with the serializer for this chooser's language and then
            // re-serialized as a CLR name, because the declarations cache looks types up by CLR
            // name; the method is marked as possibly returning null.
            ITypeAnchorSerializer typeAnchorSerializer = LanguageManager.Instance.GetService<ITypeAnchorSerializer>(base.Language);
            TypeAnchor typeElement = typeAnchorSerializer.Deserialize(sFqName);
            if (typeElement == null)
            {
                return null;
            }
            ISymbolScope declarationsCache = base.GetDeclarationsCache();
            return declarationsCache.GetTypeElementByCLRName(new CLRTypeAnchorSerializer().Serialize(typeElement, declarationsCache));
        }

        [NotNull]
        private static GotoTypeController CreateCompletionController([NotNull] Lifetime lifetime, [NotNull] ISolution solution, LibrariesFlag librariesFlag, TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor, IMainWindowPopupWindowContext mainWindowPopupWindowContext)
        {
            return new AddOrNavigateDeclaredElementController(typeDependenciesDiagramDescriptor, lifetime, solution, librariesFlag, mainWindowPopupWindowContext, new GotoTypeItemsProvider(lifetime, solution, "type", false));
        }

        protected override bool Filter(IDeclaredElement element)
        {
            // Non-namespace elements always pass. A namespace passes only if GetItems yields at
            // least one item for it, so namespaces with nothing to offer are dropped.
            INamespace @namespace = element as INamespace;
            return @namespace == null || this.GetItems(@namespace).Any();
        }

        protected override void InitCompletion(Func<ICompletionGotoController> FCreateCompletionController)
        {
            // Creates completion model
            myCompletionController = FCreateCompletionController.Invoke();
            myCompletionController.LibrariesFlagAutoSwitch = false;

            // Let completion show all elements except namespaces
            CompletionItemsPassFilter.Value = (element =>
            {
                if (element is INamespace)
                {
                    return false;
                }
                return true;
            });

            // Binds completion model to the TypeChooser control
            Settings.CompletionModel.Value = myCompletionController.Model;

            // The handler stays subscribed for the chooser's lifetime. The item key must be a
            // DeclaredElementOccurrence. The work is run or queued under a read lock that is bound
            // to the solution's lifetime.
            Settings.TranslateCompletionItem.Advise(Lifetime, args =>
            {
                var occurrence = args.In.Key as DeclaredElementOccurrence;
                Assertion.AssertNotNull(occurrence, "Should be declaredelementOccurrence");
                Shell.Instance.Locks.ExecuteOrQueueReadLock(base.Solution.GetLifetime(), "DiagramCompletion", () =>
                {
                    using (ReadLockCookie.Create())
                    {
                        var element = occurrence.GetDeclaredElement() as ITypeElement;
                        // Only type elements are expected here, because namespaces are already
                        // filtered out of the completion list above.
                        Assertion.AssertNotNull(element, "Got not-typeElement from the TypeCHooser");

                        // Picking a type that is already on the diagram navigates to it rather
                        // than adding it again; otherwise the type is added as a one-element
                        // array.
                        if (myTypeDependenciesDiagramDescriptor.DisplayedElements.Contains(element))
                        {
                            myTypeDependenciesDiagramDescriptor.Navigate(element);
                        }
                        else
                        {
                            myTypeDependenciesDiagramDescriptor.AddTypeElements(new[] {element});
                        }
                        args.Out = string.Empty; // The Edit control shouldn't be filled with text
                    }
                });
            });
        }
    }
}
