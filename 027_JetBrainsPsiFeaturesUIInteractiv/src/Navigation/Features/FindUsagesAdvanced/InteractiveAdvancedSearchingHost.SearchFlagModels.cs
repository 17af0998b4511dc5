/*
 * Part of the advanced usage search host: one private SearchFlagModel subclass per search option.
 * Each constructor forwards its lifetime, settings store, search pattern and data context
 * unchanged. It adds two fixed values: a selector naming the setting that holds the flag, and the
 * label text. None of the classes add fields or override anything, so all behaviour, including how
 * the setting is read and written, comes from SearchFlagModel. To add an option, declare another
 * subclass that pairs a new setting selector with its label.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.FindUsagesAdvanced
{
  public partial class InteractiveAdvancedSearchingHost : StubAdvancedSearchingHost
  {
    /// <summary>
    /// Marker subclasses with no members; each type stands for one search flag of the advanced
    /// usage search, distinguished by type rather than by data.
    /// </summary>
    private sealed class OverloadsSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// The lifetime is passed with in, so it goes by read-only reference and is not copied. Note
      /// that the base takes the search pattern before the data context, while this constructor
      /// takes them the other way round.
      /// </summary>
      public OverloadsSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchOverloads, searchPattern, dataContext, "Include _overloading members")
      {
      }
    }

    private sealed class ExtendedInterfacesSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchExtendedInterfaces; the other arguments go through exactly as in the
      /// overloads flag.
      /// </summary>
      public ExtendedInterfacesSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchExtendedInterfaces, searchPattern, dataContext, "_Extending interfaces")
      {
      }
    }

    private sealed class DerivedTypesSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchDerivedTypes, which is a separate setting from SearchImplementers and
      /// SearchInheritors below, so each can be turned on alone.
      /// </summary>
      public DerivedTypesSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchDerivedTypes, searchPattern, dataContext, "_Derived types")
      {
      }
    }

    private sealed class ImplementersSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchImplementers, a setting separate from SearchDerivedTypes.
      /// </summary>
      public ImplementersSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchImplementers, searchPattern, dataContext, "_Implementing types")
      {
      }
    }

    private sealed class DelegateTargetsSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchDelegateTargets.
      /// </summary>
      public DelegateTargetsSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchDelegateTargets, searchPattern, dataContext, "Delegate _targets")
      {
      }
    }

    private sealed class MembersUsagesSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchMembersUsages, which is separate from the plain SearchUsages flag below.
      /// </summary>
      public MembersUsagesSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchMembersUsages, searchPattern, dataContext, "Usages of _members")
      {
      }
    }

    private sealed class HidingSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchHiding.
      /// </summary>
      public HidingSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchHiding, searchPattern, dataContext, "_Hiding members")
      {
      }
    }

    private sealed class LateBoundSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchLateBound.
      /// </summary>
      public LateBoundSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchLateBound, searchPattern, dataContext, "_Late-bound usages")
      {
      }
    }

    private sealed class TextualOccurrencesSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchTextualOccurrences.
      /// </summary>
      public TextualOccurrencesSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchTextualOccurrences, searchPattern, dataContext, "_Textual occurrences")
      {
      }
    }

    private sealed class InheritorsSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchInheritors, a setting separate from SearchDerivedTypes and
      /// SearchImplementers.
      /// </summary>
      public InheritorsSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchInheritors, searchPattern, dataContext, "_Inheritors")
      {
      }
    }

    private sealed class UsagesSearchFlagModel : SearchFlagModel
    {
      /// <summary>
      /// Bound to SearchUsages.
      /// </summary>
      public UsagesSearchFlagModel(in Lifetime lifetime, ISettingsStore settingsStore, IDataContext dataContext, SearchPattern searchPattern)
        : base(lifetime, settingsStore, s => s.SearchUsages, searchPattern, dataContext, "_Usages")
      {
      }
    }
  }
}
