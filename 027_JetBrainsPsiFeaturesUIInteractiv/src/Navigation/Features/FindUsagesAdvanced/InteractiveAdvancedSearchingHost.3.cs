/*
 * Adds eleven private sealed subclasses of SearchFlagModel to the partial shell component
 * InteractiveAdvancedSearchingHost, named for search options such as overloads, derived types,
 * implementers, late-bound and textual occurrences. None of them adds members, so every instance
 * inherits all its behavior from SearchFlagModel, and only the concrete type tells the flags
 * apart. Because the classes are private, only code inside InteractiveAdvancedSearchingHost can
 * create them.
 */
using JetBrains.Application;
using JetBrains.Application.UI.BindableMode;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Navigation.Search.Finders.Overloads;
using JetBrains.MelbeTra.Feature.Services.Navigation.Search.MembersUsage;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Resources.Resources.SearchAndTemplates.Strings;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.FindUsagesAdvanced
{
  [ShellComponent]
  public partial class InteractiveAdvancedSearchingHost : StubAdvancedSearchingHost
  {
    /// <summary>
    /// Sealed with an empty body, so an instance behaves exactly like SearchFlagModel apart from
    /// its type.
    /// </summary>
    private sealed class OverloadsSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class ExtendedInterfacesSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class DerivedTypesSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class ImplementersSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class DelegateTargetsSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class MembersUsagesSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class HidingSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class LateBoundSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class TextualOccurrencesSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class InheritorsSearchFlagModel : SearchFlagModel
    {
    }

    private sealed class UsagesSearchFlagModel : SearchFlagModel
    {
    }
  }
}
