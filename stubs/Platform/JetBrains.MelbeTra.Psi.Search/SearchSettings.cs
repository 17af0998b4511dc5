// Stand-in for the product's settings of the searches: what an advanced search of usages looks for, as the user last
// chose it.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Psi.Search
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Search settings")]
  public class SearchSettings
  {
    [SettingsEntry(true, "Usages")] public bool SearchUsages;
    [SettingsEntry(false, "Inheritors")] public bool SearchInheritors;
    [SettingsEntry(false, "Overloads")] public bool SearchOverloads;
    [SettingsEntry(false, "Textual occurrences")] public bool SearchTextualOccurrences;
    [SettingsEntry(false, "Late-bound usages")] public bool SearchLateBound;
    [SettingsEntry(false, "Usages of members")] public bool SearchMembersUsages;
    [SettingsEntry(false, "Extending interfaces")] public bool SearchExtendedInterfaces;
    [SettingsEntry(false, "Implementers")] public bool SearchImplementers;
    [SettingsEntry(false, "Delegate targets")] public bool SearchDelegateTargets;
    [SettingsEntry(false, "Derived types")] public bool SearchDerivedTypes;
    [SettingsEntry(false, "Hiding members")] public bool SearchHiding;
  }
}
