/*
 * Shows the advanced find-usages dialogs and turns the user's choices into search arguments.
 * SelectScope and SelectSearch each define a child lifetime of the component lifetime and wrap a
 * data model in a DialogModel. They then show a dialog whose result flows into the model's Result,
 * and read that result once Show returns. Ending the child lifetime drops every property and
 * subscription made for that dialog. The properties dialog joins three models: a declared element
 * selector whose candidates can include base members, search flags whose checked state lives in
 * settings, and a scope selector. WireUp keeps flag labels and enablement in step with the
 * selected element, and the checked, enabled flags are OR-ed into a SearchPattern on accept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.IDE.UI.Extensions.Properties;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Reader.API;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Feature.Services.Presentation;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.Rider.Model;
using JetBrains.Util;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Progress;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.FindUsagesAdvanced
{
    [ShellComponent]
    public partial class InteractiveAdvancedSearchingHost : StubAdvancedSearchingHost
    {
        /// <summary>
        /// Parent of the short lifetimes defined for each dialog, so dialog state also ends if the
        /// component shuts down.
        /// </summary>
        private readonly Lifetime myLifetime;
        /// <summary>
        /// Passed to each search flag model, which reads its initial checked state from it and
        /// writes every change back.
        /// </summary>
        private readonly ISettingsStore mySettingsStore;
        private readonly IDialogHost myDialogHost;
        private readonly IIconHost myIconHost;
        private readonly OccurrenceStyles myOccurrenceStyles;

        /// <summary>
        /// All dependencies come from component injection; the theming service is accepted but not
        /// kept.
        /// </summary>
        public InteractiveAdvancedSearchingHost(
          Lifetime lifetime,
          ISettingsStore settingsStore,
          IDialogHost dialogHost,
          IIconHost iconHost,
          ITheming theming,
          OccurrenceStyles occurrenceStyles)
        {
            myLifetime = lifetime;
            mySettingsStore = settingsStore;
            myDialogHost = dialogHost;
            myIconHost = iconHost;
            myOccurrenceStyles = occurrenceStyles;
        }

        /// <summary>Asks the user for the scope in the scope selector dialog: the domain chosen, or null when cancelled.</summary>
        public override ISearchDomain SelectScope(ISearchDomainContext searchDomainContext)
        {
            // Disposing the definition at method exit terminates the lifetime, which tears down
            // the model properties, result flow and dialog bindings made for this one call.
            using var definition = Lifetime.Define(myLifetime);
            var model = new DialogModel<ScopeSelectorModel>(definition.Lifetime, ScopeSelectorModel.FromSearchDomainContext(definition.Lifetime, searchDomainContext));
            myDialogHost.Show(GetScopeSelectorDialog(definition.Lifetime, model));
            // Any result other than Cancel counts as accepted, so the currently selected
            // radio-group domain is returned.
            return model.Result.Value != DialogResult.Cancel ? model.DataModel.SelectedSearchDomain.Value : null;
        }

        /// <summary>Asks the user in the search properties dialog which of the elements to search, for what and where.</summary>
        public override bool SelectSearch(IDataContext dataContext, ICollection<DeclaredElementInstance> instances, ISearchDomainContext searchDomainContext,
            out List<DeclaredElementInstance> elements, out SearchPattern pattern, out ISearchDomain domain)
        {
            // Every model and dialog subscription below hangs off this lifetime, so all of them
            // end together when the method returns.
            using var definition = Lifetime.Define(myLifetime);
            var lifetime = definition.Lifetime;
            // Building AdvancedSearchPropertiesModel also calls WireUp, so flag texts and
            // enablement track the element selection before the dialog appears.
            var model = new DialogModel<AdvancedSearchPropertiesModel>(lifetime, new AdvancedSearchPropertiesModel(lifetime,
                ScopeSelectorModel.FromSearchDomainContext(lifetime, searchDomainContext),
                SearchFlagsCollectionModel.FromInstances(lifetime, mySettingsStore, dataContext, instances),
                DeclaredElementSelectorModel.FromInstances(lifetime, instances)));
            myDialogHost.Show(GetAdvancedSearchPropertiesDialog(lifetime, model));
            // Only Cancel counts as a refusal; on refusal every out value is null or default, and
            // callers must test the return value first.
            var found = model.Result.Value != DialogResult.Cancel;
            elements = found ? GetSearchElements(model.DataModel) : null;
            pattern = found ? GetSearchPattern(model.DataModel) : default;
            domain = found ? model.DataModel.ScopeSelectorModel.SelectedSearchDomain.Value : null;
            return found;
        }

        /// <summary>
        /// Folds the patterns of the flags that are both enabled and checked with bitwise OR,
        /// starting from the default value. With two such flags holding P1 and P2 the result is P1
        /// | P2; with none it stays default. The overloads flag carries the default pattern, so it
        /// never changes the result here and acts only in GetSearchElements.
        /// </summary>
        private static SearchPattern GetSearchPattern(AdvancedSearchPropertiesModel model)
        {
            return model.SearchFlagsCollectionModel.SearchFlagModels
                .Where(flag => flag.Enabled.Value && flag.Checked.Value)
                .Aggregate(default(SearchPattern), (searchPattern, searchFlagModel) => searchPattern | searchFlagModel.SearchPattern);
        }

        /// <summary>
        /// The list starts with the one element selected in the dialog; it is widened to same-named
        /// members only when the overloads flag is both enabled and checked.
        /// </summary>
        private static List<DeclaredElementInstance> GetSearchElements(AdvancedSearchPropertiesModel model)
        {
            // For each element, collects every member of its containing type that has the same
            // short name, matched with the element's case sensitivity. Elements without a
            // containing type add nothing.
            IEnumerable<DeclaredElementInstance> GetOverloads(IEnumerable<DeclaredElementInstance> elements)
            {
                List<DeclaredElementInstance> overloads = new List<DeclaredElementInstance>();
                foreach (DeclaredElementInstance instance in elements)
                {
                    // The cast assumes every selected element is a CLR element; any other kind
                    // throws InvalidCastException.
                    IClrDeclaredElement element = (IClrDeclaredElement) instance.Element;
                    ITypeElement containingType = element.GetContainingType();
                    if (containingType == null)
                        continue;
                    // The enumeration is by name only, so for a method Foo with overloads Foo()
                    // and Foo(int) both members are added.
                    foreach (ITypeMember member in containingType.EnumerateMembers(element.ShortName, element.CaseSensitiveName))
                        overloads.Add(new DeclaredElementInstance(member));
                }
                return overloads;
            }

            List<DeclaredElementInstance> searchElements = new List<DeclaredElementInstance>
            {
                model.DeclaredElementSelectorModel.SelectedDeclaredElement.Value.GetValidDeclaredElementInstance()
            };
            // The enabled check matters because WireUp may disable the overloads flag while its
            // stored checked value stays true.
            if (model.SearchFlagsCollectionModel.SearchFlagModels.Any(flag => flag is OverloadsSearchFlagModel && flag.Enabled.Value && flag.Checked.Value))
                searchElements.AddRange(GetOverloads(searchElements));
            return searchElements;
        }

        /// <summary>
        /// Wraps the combined control in a dialog with Find and Cancel buttons and a help topic.
        /// The Find button runs no code of its own; the result it carries is what SelectSearch
        /// compares against Cancel.
        /// </summary>
        private BeDialog GetAdvancedSearchPropertiesDialog(in Lifetime lifetime, DialogModel<AdvancedSearchPropertiesModel> model)
        {
            BeDialog dialog = GetAdvancedSearchPropertiesControl(lifetime, model.DataModel)
                .InDialog("Search Properties", "AdvancedSearchDialog", (DialogModality) 0, BeControlSizes.GetSize((BeControlSizeType) 4, (BeControlSizeType) 5), (BeScrollbarPolicy) 3, (DialogLayoutPersistenceMode) 2, (BeDialogControlBox) 3)
                .WithCustomButton("Find", lifetime, () => { }, (DialogButtonAction) 0, null, (DialogResult) 0, true, null)
                .WithCancelButton(lifetime, null)
                .WithHelpTopic("Reference__Search_Properties");
            // Copies each dialog result into the model, which outlives the dialog object and is
            // what SelectSearch reads after Show.
            dialog.Result.FlowInto(lifetime, model.Result);
            return dialog;
        }

        /// <summary>
        /// Same construction as the properties dialog, but it holds only the scope radio group and
        /// has no help topic.
        /// </summary>
        private BeDialog GetScopeSelectorDialog(in Lifetime lifetime, DialogModel<ScopeSelectorModel> model)
        {
            BeDialog dialog = GetScopeSelectorControl(lifetime, model.DataModel)
                .InDialog("Search Properties", "ScopeSelectorDialog", (DialogModality) 0, BeControlSizes.GetSize((BeControlSizeType) 5, (BeControlSizeType) 5), (BeScrollbarPolicy) 3, (DialogLayoutPersistenceMode) 2, (BeDialogControlBox) 0)
                .WithCustomButton("Find", lifetime, () => { }, (DialogButtonAction) 0, null, (DialogResult) 0, true, null)
                .WithCancelButton(lifetime, null);
            dialog.Result.FlowInto(lifetime, model.Result);
            return dialog;
        }

        /// <summary>
        /// The element list fills the upper area; the flag column and scope column sit side by side
        /// below it and size to fit.
        /// </summary>
        private BeControl GetAdvancedSearchPropertiesControl(in Lifetime lifetime, AdvancedSearchPropertiesModel model)
        {
            return BeControls.GetGrid(GridOrientation.Vertical)
                .AddElements(
                    (GetDeclaredElementSelectorControl(lifetime, model.DeclaredElementSelectorModel), BeSizingType.Fill),
                    (BeControls.GetGrid(GridOrientation.Horizontal)
                        .AddElements(
                            (GetSearchFlagsCollectionControl(lifetime, model.SearchFlagsCollectionModel), BeSizingType.Fill),
                            (GetScopeSelectorControl(lifetime, model.ScopeSelectorModel), BeSizingType.Fill)), BeSizingType.Fit));
        }

        /// <summary>
        /// Shows the candidates as a single-selection list bound to SelectedDeclaredElement, with
        /// each row drawn by the presenter adapter.
        /// </summary>
        private BeControl GetDeclaredElementSelectorControl(in Lifetime lifetime, DeclaredElementSelectorModel model)
        {
            TreeModelBrowserPresenter presenter = new TreeModelBrowserPresenter
            {
                PostfixTypeQualification = true,
                PostfixMemberQualification = true,
                DrawElementExtensions = true
            };
            // Counts differ only when GetCandidates added base members. In that case entries equal
            // to one of the elements the user started from are drawn bold to set them apart from
            // the added bases.
            if (model.OriginalCandidates.Count != model.Candidates.Count)
            {
                PresentationCallback<TreeModelNode, IPresentableItem> presentAdorements = (value, item, element, state) =>
                {
                    if (model.OriginalCandidates.Any(e => Equals(value, e)))
                        item.RichText.SetStyle(System.Drawing.FontStyle.Bold);
                };
                // Bracket subscribes now and unsubscribes when the lifetime ends, so the presenter
                // stops bolding once the dialog's lifetime is over.
                lifetime.Bracket(() => presenter.PresentAdorements += presentAdorements, () => presenter.PresentAdorements -= presentAdorements);
            }
            // One adapter serves every row; it reuses a single scratch node and item, so each
            // Present call overwrites the previous one.
            TreeModelBrowserPresenterAdapter presenterAdapter = new TreeModelBrowserPresenterAdapter(myIconHost, myOccurrenceStyles, presenter);
            BeTreeGrid list = model.SelectedDeclaredElement.GetSingleSelectionBeList(
                model.Candidates,
                lifetime,
                (lt, element, properties) => new List<BeControl> { presenterAdapter.Present(element) },
                new TreeConfiguration((BeTreeSelection) 1, (ChildOffsetSize) 0, false, (BeShowBorders) 4, true, false));
            return BeControls.GetGrid(GridOrientation.Vertical)
                .AddElements(
                    (BeControls.GetHeader("Search", null), BeSizingType.Fit),
                    (list.InScrollablePanel(null, (BeScrollbarPolicy) 2).InBorder((BeShowBorders) 0), BeSizingType.Fill));
        }

        /// <summary>
        /// Builds one checkbox per flag under a Find header, in the order FromInstances added them.
        /// </summary>
        private BeControl GetSearchFlagsCollectionControl(in Lifetime lifetime, SearchFlagsCollectionModel model)
        {
            BeGrid grid = BeControls.GetGrid(GridOrientation.Vertical).AddElement(BeControls.GetHeader("Find", null), BeSizingType.Fit);
            foreach (SearchFlagModel flag in model.SearchFlagModels)
            {
                BeLabel label = flag.Text.GetBeLabelWithShortcut(lifetime, null, false);
                // The checkbox is bound to the flag's Checked property, and the flag model in turn
                // saves each change to settings.
                BeCheckbox checkBox = flag.Checked.GetBeCheckBox(lifetime, label, true);
                // One-way flow, so enablement set by WireUp after the dialog is built still
                // reaches the checkbox.
                flag.Enabled.FlowInto(lifetime, checkBox.Enabled);
                grid.AddElement(checkBox, BeSizingType.Fit);
            }
            return grid;
        }

        /// <summary>
        /// The radio group is bound to SelectedSearchDomain; each option stands for a named
        /// domain's SearchDomain and is labelled with its accelerator-marked name.
        /// </summary>
        private BeControl GetScopeSelectorControl(in Lifetime lifetime, ScopeSelectorModel scopeSelectorModel)
        {
            return BeControls.GetGrid(GridOrientation.Vertical)
                .AddElement(BeControls.GetHeader("Scope", null), BeSizingType.Fit)
                .AddElement(
                    scopeSelectorModel.SelectedSearchDomain.GetBeRadioGroup(
                        lifetime,
                        null,
                        scopeSelectorModel.NamedSearchDomains,
                        domain => domain.SearchDomain,
                        domain => domain.PresentableNameWithBeControlAccelerators),
                    BeSizingType.Fill);
        }

        /// <summary>
        /// Pairs a dialog's data model with a result property that lives on the dialog's lifetime
        /// and receives the result through FlowInto.
        /// </summary>
        private class DialogModel<T>
        {
            public DialogModel(in Lifetime lifetime, T dataModel)
            {
                DataModel = dataModel;
                Result = new Property<DialogResult>(lifetime, "DialogModel.DialogResult");
            }

            public T DataModel { get; }

            public Property<DialogResult> Result { get; }
        }

        /// <summary>
        /// Bundles the three sub-models of the properties dialog.
        /// </summary>
        private class AdvancedSearchPropertiesModel
        {
            public AdvancedSearchPropertiesModel(
              in Lifetime lifetime,
              ScopeSelectorModel scopeSelectorModel,
              SearchFlagsCollectionModel searchFlagsCollectionModel,
              DeclaredElementSelectorModel declaredElementSelectorModel)
            {
                DeclaredElementSelectorModel = declaredElementSelectorModel;
                SearchFlagsCollectionModel = searchFlagsCollectionModel;
                ScopeSelectorModel = scopeSelectorModel;
                // Wiring happens here so flag state follows every later change to the selected
                // element.
                SearchFlagsCollectionModel.WireUp(lifetime, DeclaredElementSelectorModel.SelectedDeclaredElement);
            }

            public DeclaredElementSelectorModel DeclaredElementSelectorModel { get; }

            public SearchFlagsCollectionModel SearchFlagsCollectionModel { get; }

            public ScopeSelectorModel ScopeSelectorModel { get; }
        }

        /// <summary>
        /// OriginalCandidates are the envoys of the elements the search started from; Candidates
        /// may also contain their base members.
        /// </summary>
        private class DeclaredElementSelectorModel
        {
            private DeclaredElementSelectorModel(
              in Lifetime lifetime,
              IReadOnlyList<IDeclaredElementEnvoy> originalCandidates,
              IReadOnlyList<IDeclaredElementEnvoy> candidates)
            {
                OriginalCandidates = originalCandidates;
                Candidates = candidates;
                // The first candidate starts out selected, so Candidates must not be empty or
                // First throws.
                SelectedDeclaredElement = new Property<IDeclaredElementEnvoy>(lifetime, "DeclaredElementSelectorModel.SelectedDeclaredElement", candidates.First());
            }

            public IReadOnlyList<IDeclaredElementEnvoy> OriginalCandidates { get; }

            public IReadOnlyList<IDeclaredElementEnvoy> Candidates { get; }

            public Property<IDeclaredElementEnvoy> SelectedDeclaredElement { get; }

            /// <summary>
            /// Expands the instances, then wraps each candidate in a presentable envoy.
            /// </summary>
            public static DeclaredElementSelectorModel FromInstances(
              in Lifetime lifetime,
              ICollection<DeclaredElementInstance> instances)
            {
                ICollection<DeclaredElementInstance> collection = GetCandidates(instances);
                // Groups candidates by short name; the flag passed to each envoy is true when two
                // or more candidates share that name. For example, A.M and B.M give a group of
                // two, so both get true.
                ILookup<string, DeclaredElementInstance> lookup = collection.ToLookup(e => e.Element.ShortName, e => e);
                // ToDictionary throws on a repeated key, so the candidate collection must not
                // contain the same instance twice.
                Dictionary<DeclaredElementInstance, IDeclaredElementEnvoy> mapping = collection.ToDictionary(e => e, e => (IDeclaredElementEnvoy)new PresentableDeclaredElementEnvoy(new DeclaredElementEnvoy<IDeclaredElement>(e.Element, e.Substitution), lookup[e.Element.ShortName].Count() > 1));
                // Keeps the envoys of the given instances, skipping any that have no mapping
                // entry.
                List<IDeclaredElementEnvoy> list = instances.Select(o => mapping.GetValueSafe(o)).WhereNotNull().ToList();
                return new DeclaredElementSelectorModel(lifetime, list, mapping.Values.ToList());
            }

            /// <summary>
            /// Leaves mixed selections unchanged; base members are added only when every instance
            /// is an overridable member.
            /// </summary>
            private static ICollection<DeclaredElementInstance> GetCandidates(
              ICollection<DeclaredElementInstance> instances)
            {
                // All returns true for an empty collection, so an empty input also takes the
                // expansion path and yields an empty list.
                if (!instances.All(element => element.Element is IOverridableMember))
                    return instances;
                List<DeclaredElementInstance> bases = new List<DeclaredElementInstance>();
                foreach (DeclaredElementInstance instance in instances)
                {
                    // Each instance goes to the front, and GetBases then puts its supers before
                    // it. For C.M overriding B.M overriding A.M the list grows from [C.M] to [B.M,
                    // C.M] to [A.M, B.M, C.M], so bases come first.
                    bases.Insert(0, instance);
                    GetBases(bases, instance);
                }
                return bases;
            }

            /// <summary>
            /// On the UI thread, walks the hierarchy inside a cancellable background task; on any
            /// other thread, walks it directly.
            /// </summary>
            internal static void GetBases(
              IList<DeclaredElementInstance> bases,
              DeclaredElementInstance element)
            {
                // The recursive calls made by PersistentBases from inside the task run off the UI
                // thread, so they go straight to the direct path instead of starting further
                // tasks.
                if (Shell.Instance.Locks.Dispatcher.CheckAccess())
                {
                    // The compilation context is taken on the calling thread and installed again
                    // inside the task, so resolution in the worker uses the same context.
                    IModuleReferenceResolveContext context = (IModuleReferenceResolveContext) CompilationContextCookie.GetContext();
                    ITaskExecutor executor = Shell.Instance.GetComponent<UITaskExecutor>().FreeThreaded;
                    executor.ExecuteTask("Analyzing targets", TaskCancelable.Yes, progressIndicator =>
                    {
                        ReadLockCookie.Execute(() =>
                        {
                            // The cookie lets the progress dialog's Cancel interrupt the walk;
                            // whatever bases were collected before that stay in the list.
                            using (new InterruptableActivityCookie(() => progressIndicator.IsCanceled))
                            {
                                progressIndicator.TaskName = "Searching for quasi implementations...";
                                progressIndicator.CurrentItemText = "Press 'Cancel' to continue search without quasi implementations";
                                using (CompilationContextCookie.GetOrCreate(context))
                                    PersistentBases(bases, element);
                            }
                        });
                    });
                    return;
                }
                PersistentBases(bases, element);
            }

            /// <summary>
            /// Adds each immediate super member to the front when not already present, then
            /// recurses into it so deeper bases land even earlier.
            /// </summary>
            internal static void PersistentBases(
              IList<DeclaredElementInstance> bases,
              DeclaredElementInstance element)
            {
                // Reuses the instance when it is already an overridable member instance; otherwise
                // the element must be an IOverridableMember or the cast throws.
                OverridableMemberInstance memberInstance = element as OverridableMemberInstance ?? new OverridableMemberInstance((IOverridableMember)element.Element, element.Substitution);
                foreach (OverridableMemberInstance superMember in memberInstance.GetImmediateSuperMembers(true, null))
                {
                    if (!bases.Contains(superMember))
                        bases.Insert(0, superMember);
                    // Recursion runs even when the super member was already in the list, so shared
                    // bases are walked again but not added twice.
                    GetBases(bases, superMember);
                }
            }
        }

        /// <summary>
        /// Holds the selectable named scopes and the chosen domain; the context's default domain
        /// starts out selected.
        /// </summary>
        private class ScopeSelectorModel
        {
            private ScopeSelectorModel(
              in Lifetime lifetime,
              ISearchDomain defaultSearchDomain,
              NamedSearchDomain[] getUserSelectableVariants)
            {
                SelectedSearchDomain = new Property<ISearchDomain>(lifetime, "ScopeSelectorModel.SelectedSearchDomain", defaultSearchDomain);
                NamedSearchDomains = getUserSelectableVariants;
            }

            public Property<ISearchDomain> SelectedSearchDomain { get; }

            public IList<NamedSearchDomain> NamedSearchDomains { get; }

            public static ScopeSelectorModel FromSearchDomainContext(
              in Lifetime lifetime,
              ISearchDomainContext searchDomainContext)
            {
                // Both calls pass false; the same flag value is used for the default domain and
                // for the list of variants.
                return new ScopeSelectorModel(lifetime, searchDomainContext.GetDefaultDomain(false).SearchDomain, searchDomainContext.GetUserSelectableVariants(false));
            }
        }

        /// <summary>
        /// One checkbox option: a pattern to OR into the search, a label that WireUp can change, an
        /// enabled state, and a checked state kept in settings.
        /// </summary>
        private abstract class SearchFlagModel
        {
            protected SearchFlagModel(
              in Lifetime lifetime,
              ISettingsStore settingsStore,
              Expression<Func<SearchSettings, bool>> settingsKey,
              SearchPattern searchPattern,
              IDataContext dataContext,
              string text)
            {
                SearchPattern = searchPattern;
                // Text and Enabled are created without a lifetime, unlike Checked's change
                // subscription.
                Text = new Property<string>("SearchFlagModel.Text", text);
                Enabled = new Property<bool>("SearchFlagModel.Enabled", true);
                // Reads the stored value through a transient settings binding for the given data
                // context.
                Checked = new Property<bool>("SearchFlagModel.Checked", settingsStore.BindToContextTransient(ContextRange.Smart((lt, contexts) => dataContext)).GetValue(settingsKey));
                // Writes each new checked value back through a fresh transient binding, so the
                // choice is remembered for the next dialog; the subscription ends with the
                // lifetime.
                Checked.Change.Advise_NoAcknowledgement(lifetime, args => settingsStore.BindToContextTransient(ContextRange.Smart((lt, contexts) => dataContext)).SetValue(settingsKey, args.New));
            }

            public SearchPattern SearchPattern { get; }

            public Property<string> Text { get; }

            public Property<bool> Enabled { get; }

            public Property<bool> Checked { get; }
        }

        /// <summary>
        /// Decides which flags the dialog offers from the kinds of the selected elements.
        /// </summary>
        private class SearchFlagsCollectionModel
        {
            /// <summary>
            /// True only when every element is an overridable member; it chooses between override
            /// wording and derived-type wording in WireUp.
            /// </summary>
            private readonly bool mySearchOverrides;

            private SearchFlagsCollectionModel(
              IReadOnlyCollection<SearchFlagModel> searchFlagModels,
              bool searchOverrides)
            {
                mySearchOverrides = searchOverrides;
                SearchFlagModels = searchFlagModels;
            }

            /// <summary>
            /// The branches are tried in order and the first whose kind fits every element wins;
            /// mixed kinds fall to the last branch.
            /// </summary>
            public static SearchFlagsCollectionModel FromInstances(
              in Lifetime lifetime,
              ISettingsStore settingsStore,
              IDataContext dataContext,
              ICollection<DeclaredElementInstance> instances)
            {
                List<SearchFlagModel> searchFlagModelList = new List<SearchFlagModel>();
                bool searchOverrides = false;
                List<IDeclaredElement> elements = instances.Select(instance => instance.Element).ToList();
                // With an empty instance collection All is true, so this branch is taken.
                if (elements.All(element => element is IOverridableMember))
                {
                    searchOverrides = true;
                    searchFlagModelList.Add(new UsagesSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 33));
                    searchFlagModelList.Add(new InheritorsSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.INHERITORS));
                    // The overloads option appears when at least one selected member is not an
                    // event.
                    if (elements.Any(member => !(member is IEvent)))
                        searchFlagModelList.Add(new OverloadsSearchFlagModel(in lifetime, settingsStore, dataContext, default(SearchPattern)));
                    searchFlagModelList.Add(new TextualOccurrencesSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_TEXT_OCCURRENCES));
                    searchFlagModelList.Add(new LateBoundSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_LATE_BOUND_USAGES));
                }
                else if (elements.All(element => element is IConstructor))
                {
                    searchFlagModelList.Add(new UsagesSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 33));
                    searchFlagModelList.Add(new OverloadsSearchFlagModel(in lifetime, settingsStore, dataContext, default(SearchPattern)));
                }
                else if (elements.All(element => element is ITypeElement))
                {
                    List<ITypeElement> typeElements = elements.Cast<ITypeElement>().ToList();
                    searchFlagModelList.Add(new UsagesSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_USAGES));
                    // Member usages are offered when some type has members and is not a delegate.
                    if (typeElements.Any(type => type.GetMembers().Any() && !(type is IDelegate)))
                        searchFlagModelList.Add(new MembersUsagesSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 24));
                    // Only the first matching case adds its type-specific flags: interfaces before
                    // delegates before non-sealed classes.
                    if (typeElements.Any(type => type is IInterface))
                    {
                        searchFlagModelList.Add(new ExtendedInterfacesSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 4));
                        searchFlagModelList.Add(new ImplementersSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 2));
                    }
                    else if (typeElements.Any(type => type is IDelegate))
                        searchFlagModelList.Add(new DelegateTargetsSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.INHERITORS));
                    else if (typeElements.Any(type => type is IClass element && !element.IsSealed))
                        searchFlagModelList.Add(new DerivedTypesSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 2));
                    searchFlagModelList.Add(new TextualOccurrencesSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_TEXT_OCCURRENCES));
                    searchFlagModelList.Add(new LateBoundSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_LATE_BOUND_USAGES));
                }
                else
                {
                    // Fallback for mixed or other element kinds: plain usages, text occurrences
                    // and late-bound usages only.
                    searchFlagModelList.Add(new UsagesSearchFlagModel(in lifetime, settingsStore, dataContext, (SearchPattern) 33));
                    searchFlagModelList.Add(new TextualOccurrencesSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_TEXT_OCCURRENCES));
                    searchFlagModelList.Add(new LateBoundSearchFlagModel(in lifetime, settingsStore, dataContext, SearchPattern.FIND_LATE_BOUND_USAGES));
                }
                return new SearchFlagsCollectionModel(searchFlagModelList, searchOverrides);
            }

            public IReadOnlyCollection<SearchFlagModel> SearchFlagModels { get; }

            /// <summary>
            /// Updates the inheritors and overloads flags each time the selected element changes to
            /// a new value; with neither flag present it subscribes to nothing.
            /// </summary>
            public void WireUp(in Lifetime lifetime, IProperty<IDeclaredElementEnvoy> declaredElementEnvoy)
            {
                // SingleOrDefault would throw on two flags of one type; FromInstances adds at most
                // one of each.
                SearchFlagModel inheritorsFlag = SearchFlagModels.SingleOrDefault(flag => flag is InheritorsSearchFlagModel);
                SearchFlagModel overloadsFlag = SearchFlagModels.SingleOrDefault(flag => flag is OverloadsSearchFlagModel);
                if (inheritorsFlag == null && overloadsFlag == null)
                    return;
                declaredElementEnvoy.Change.Advise_HasNew(lifetime, args =>
                {
                    // A selection that no longer resolves to a valid element leaves the flags as
                    // they are.
                    DeclaredElementInstance validDeclaredElementInstance = args.New.GetValidDeclaredElementInstance();
                    if (validDeclaredElementInstance == null)
                        return;
                    IClrDeclaredElement element = (IClrDeclaredElement) validDeclaredElementInstance.Element;
                    ITypeElement containingType = element.GetContainingType();
                    DeclaredElementPresenterStyle elementPresenterStyle = new DeclaredElementPresenterStyle(NameStyle.PLAIN)
                    {
                        ShowEntityKind = EntityKindForm.PLURAL
                    };
                    // Formats the element with its kind in plural form and passes it to GetPlural;
                    // the result is shared by both labels below.
                    string plural = NounUtil.GetPlural(DeclaredElementPresenter.Format(validDeclaredElementInstance.Element.PresentationLanguage, elementPresenterStyle, validDeclaredElementInstance));
                    if (inheritorsFlag != null)
                    {
                        // The underscore in each label marks the accelerator character used by the
                        // shortcut label.
                        if (mySearchOverrides)
                        {
                            if (containingType is IInterface)
                                inheritorsFlag.Text.Value = "_Implementing " + plural;
                            else
                                inheritorsFlag.Text.Value = "_Overriding " + plural;
                        }
                        else
                            inheritorsFlag.Text.Value = "Usages of _derived " + plural;
                        // In override mode the flag is enabled only for members that can be
                        // overridden; otherwise only when the containing type is a non-sealed
                        // class.
                        inheritorsFlag.Enabled.Value = mySearchOverrides
                            ? validDeclaredElementInstance.Element is ITypeMember typeMember && typeMember.CanBeOverridden()
                            : containingType is IClass classElement && !classElement.IsSealed;
                    }
                    if (overloadsFlag == null)
                        return;
                    overloadsFlag.Text.Value = "Include _overloading " + plural;
                    // Enablement follows IsOverloaded for the newly selected element.
                    overloadsFlag.Enabled.Value = IsOverloaded(validDeclaredElementInstance);
                });
            }

            /// <summary>
            /// True only for an unsubstituted type member whose containing type has at least two
            /// members with its name, and only for constructors, methods, operators, or a default
            /// property with parameters. For example, Foo() next to Foo(int) gives a count of 2 and
            /// a method, so true.
            /// </summary>
            private static bool IsOverloaded(DeclaredElementInstance element)
            {
                // Any non-identity, non-empty substitution disables the overloads option.
                if (!(element.Element is ITypeMember typeMember) || !element.Substitution.IsIdOrEmpty())
                    return false;
                ITypeElement containingType = typeMember.GetContainingType();
                if (containingType == null)
                    return false;
                if (containingType.EnumerateMembers(typeMember.ShortName, typeMember.CaseSensitiveName).Count() <= 1)
                    return false;
                switch (typeMember)
                {
                    case IConstructor _:
                    case IMethod _:
                    case IOperator _:
                        return true;
                    // An indexed property needs both parameters and IsDefault; any other property
                    // falls through to false.
                    case IProperty property:
                        if (property.Parameters.Any() && property.IsDefault)
                            return true;
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// Adapts the tree presenter so it can render one declared element into a standalone
        /// rich-text label with an icon.
        /// </summary>
        private class TreeModelBrowserPresenterAdapter
        {
            private readonly IIconHost myIconHost;
            private readonly OccurrenceStyles myOccurrenceStyles;
            private readonly TreeModelBrowserPresenter myPresenter;
            private readonly TreeModelBrowserPresenterAdapter.FakeTreeModelNode myTreeModelNode;
            /// <summary>
            /// Scratch item that every Present call fills and then reads back.
            /// </summary>
            private readonly TreeModelBrowserPresenterAdapter.FakePresentableItem myPresentableItem = new TreeModelBrowserPresenterAdapter.FakePresentableItem();

            public TreeModelBrowserPresenterAdapter(
              IIconHost iconHost,
              OccurrenceStyles occurrenceStyles,
              TreeModelBrowserPresenter presenter)
            {
                myIconHost = iconHost;
                myOccurrenceStyles = occurrenceStyles;
                myPresenter = presenter;
                // The fake node is given the scratch item as its data value.
                myTreeModelNode = new TreeModelBrowserPresenterAdapter.FakeTreeModelNode(myPresentableItem);
            }

            /// <summary>
            /// Fills the shared scratch item through the presenter, then builds the label from its
            /// text and first image. The presenter must add at least one image or First throws.
            /// </summary>
            public BeControl Present(IDeclaredElementEnvoy declaredElementInstance)
            {
                // Runs under the light-theme occurrence styles and a named reentrancy guard.
                myOccurrenceStyles.UsingLightTheme(() => ReentrancyGuard.Current.Execute("PresentDeclaredElementEnvoy", () => myPresenter.UpdateItem(declaredElementInstance, myTreeModelNode, myPresentableItem, new PresentationState())));
                BeRichText label = myPresentableItem.RichText.GetBeRichText();
                label.Icon.Value = BeControls.GetIcon(myPresentableItem.Images.First().Icon, myIconHost);
                return label;
            }

            /// <summary>
            /// Minimal item that only stores what the presenter writes into it; Clear does nothing.
            /// </summary>
            private class FakePresentableItem : IPresentableItem
            {
                public FakePresentableItem() => Images = new PresentableItemImageCollection();

                public void Clear()
                {
                }

                public RichText RichText { get; set; }

                public PresentableItemImageCollection Images { get; }
            }

            private class FakeTreeModelNode : TreeModelNode, IPresentableStructureElement, System.ComponentModel.INotifyPropertyChanged
            {
                private readonly object myDataValue;

                public FakeTreeModelNode(object dataValue) => myDataValue = dataValue;

                public object PresentationObject => myDataValue;

                public object DataValue => myDataValue;

                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                public TreeModel Model => throw new NotSupportedException();

                public TreeModelNode Parent => null;

                public IBindableView<TreeModelNode> Children => throw new NotSupportedException();

                public IBindableCollection<TreeModelNode> ChildrenUnsorted => throw new NotSupportedException();

                public bool HasChildren => throw new NotSupportedException();

                public TreeModelNodeModifiers Modifiers
                {
                    get => throw new NotSupportedException();
                    set => throw new NotSupportedException();
                }

                /// <summary>
                /// Reports zero items, while the generic overload throws.
                /// </summary>
                public int GetItemCount() => 0;

                public int GetItemCount<T>() => throw new NotSupportedException();
            }
        }
    }
}
