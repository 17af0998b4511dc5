using JetBrains.Application;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.FindUsagesAdvanced
{
  [ShellComponent]
  public partial class InteractiveAdvancedSearchingHost : StubAdvancedSearchingHost
  {
    /// <summary>
    /// Marker subclasses with no members; each type stands for one search flag of the advanced
    /// usage search, distinguished by type rather than by data.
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
