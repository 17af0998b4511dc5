/*
 * TempBuildBrowserNode is a placeholder occurrence that holds a solution and a progress property,
 * cannot navigate, and dumps as "Analyzing". TempBuildBrowserNodeInfoProvider claims only that
 * node type and answers every information query about it with null, empty, invalid or fake values.
 * TogglingFilter keeps an observable set of enabled items, which the filter actions either replace
 * outright or toggle through Apply, and test through IsIncluded. BuildResultsFilterSettings holds
 * boolean display settings for build results, each with its default value.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Settings;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  internal class TempBuildBrowserNode : IOccurrence, INavigatable
	{
    private readonly ISolution mySolution;

    public TempBuildBrowserNode([NotNull] ISolution solution, IProperty<double?> progress)
    {
      Progress = progress;
      mySolution = solution;
      
    }

    public IProperty<double?> Progress { get; private set; }
    
    public ISolution GetSolution()
    {
      return mySolution;
    }

    public OccurrenceType OccurrenceType { get; private set; }
    public bool IsValid { get; private set; }

    public bool Navigate(ISolution solution, PopupWindowContextSource windowContext, bool transferFocus, TabOptions tabOptions = TabOptions.Default)
    {
      // Navigation is never possible for this node; it ignores all arguments and reports failure.
      return false;
    }

    public string DumpToString()
    {
      return "Analyzing";
    }

    public OccurrencePresentationOptions PresentationOptions { get; set; }
  }

	[SolutionFeaturePart]
	public class TempBuildBrowserNodeInfoProvider : IOccurrenceInformationProvider
	{
		public IDeclaredElementEnvoy GetTypeMember(IOccurrence occurrence)
		{
			return null;
		}

		public IDeclaredElementEnvoy GetTypeElement(IOccurrence occurrence)
		{
			return null;
		}

		public IDeclaredElementEnvoy GetNamespace(IOccurrence occurrence)
		{
			return null;
		}

		public OccurrenceMergeContext GetMergeContext(IOccurrence occurrence)
		{
			return OccurrenceMergeContext.Empty;
		}

		public TextRange GetTextRange(IOccurrence occurrence)
		{
			return TextRange.InvalidRange;
		}

		public ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence)
		{
			return null;
		}

		public SourceFilePtr GetSourceFilePtr(IOccurrence occurrence)
		{
			return SourceFilePtr.Fake;
		}

		public bool IsApplicable(IOccurrence occurrence)
		{
			// Only TempBuildBrowserNode instances are matched, so the stub answers above apply to
			// nothing else.
			return occurrence is TempBuildBrowserNode;
		}
	}

  public class TogglingFilter<TItem>
	{
    /// <summary>
    /// Computed once per closed generic type; if TItem is not an enum, Enum.GetValues throws and
    /// the type initializer fails.
    /// </summary>
    [NotNull] public static readonly TItem[] EverythingInEnum = Enum.GetValues(typeof(TItem)).Cast<TItem>().ToArray();
    private readonly CollectionEvents<TItem> myEffective;

    public TogglingFilter()
		{
			myEffective = new CollectionEvents<TItem>("TogglingFilter");
			myEffective.SuppressItemErrors = true;
		}

    [NotNull] public ICollectionEvents<TItem> Effective
		{
			get { return myEffective; }
		}

		public void Apply(bool isExclusive, params TItem[] kinds)
		{
			if (isExclusive)
			{
				SetExclusively(kinds);
				return;
			}

			Toggle(kinds);
		}

		public bool IsIncluded(bool isExclusive, params TItem[] kinds)
		{
			// An empty kinds array is a subset of any set, so in non-exclusive mode it always
			// counts as included.
			return isExclusive
				? kinds.ToJetHashSet().SetEquals(myEffective)
				: kinds.ToJetHashSet().IsSubsetOf(myEffective);
		}

		public void SetExclusively([NotNull] params TItem[] items)
		{
			if (items == null) throw new ArgumentNullException("items");
			myEffective.Clear();
			myEffective.AddRange(items);
		}

		public void Toggle([NotNull] params TItem[] items)
		{
			if (items == null) throw new ArgumentNullException("items");
			// add the items back unless all of them were removed
			var count = myEffective.Count;
			myEffective.RemoveRange(items);

			// Effective {Error, Warning} toggled with [Warning]: 2 minus 1 is 1, at least 1, so
			// Warning stays removed. Effective {Error} toggled with [Error, Output]: only 1 of 2
			// removed, so both are added and Error stays enabled.
			if (count - myEffective.Count >= items.Length) return; // all removed
			myEffective.AddRange(items);
		}
	}

	/// <summary>
	/// The first argument of each SettingsEntry is its default: projects with warnings, succeeded
	/// projects and projects with changes are shown, while skipped and excluded projects are
	/// hidden.
	/// </summary>
	[SettingsKey(typeof(LayoutSettings), "Presentation aspects of build results.")]
	public class BuildResultsFilterSettings
	{
		[SettingsEntry(true, "Projects with Warnings")]
		public bool ShowProjectsWithWarnings;

		[SettingsEntry(true, "Succeeded Projects")]
		public bool ShowSuccededProjects;

		[SettingsEntry(false, "Skipped Projects")]
		public bool ShowSkippedProjects;

		[SettingsEntry(false, "Exluded from Build Projects")]
		public bool ShowExludedFromBuildProjects;

		[SettingsEntry(true, "Projects with changes")]
		public bool ShowDirtyProjectsProperty;
	}
}
