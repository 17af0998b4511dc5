using System.Linq;
using System.Windows.Controls;
using JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.CodeCompletion.Filters.Clr
{
  /// <summary>
  /// The filter's line in the list of completion filters: its masks that are set, and its kind and type parameters
  /// where they matter, as the settings page names them.
  /// </summary>
  public class ClrSymbolsFilterView : ContentControl
  {
    public ClrSymbolsFilterView(ClrSymbolsFilter filter)
    {
      var parts = new[]
        {
          Describe("Assembly", filter.AssemblyNameMaskString),
          Describe("Namespace", filter.NamespaceMaskString),
          Describe("Type", filter.TypeMaskString),
          Describe("Member", filter.MemberMaskString),
          filter.ElementKind == ElementKind.NoMatter ? null : ClrSymbolsFilterSettingsView.KindToString(filter.ElementKind),
          filter.HasTypeParameters == TypeParametersKind.NoMatter
            ? null
            : ClrSymbolsFilterSettingsView.TypeParameterKindToString(filter.HasTypeParameters)
        };
      Content = new TextBlock {Text = string.Join(", ", parts.Where(part => part != null))};
    }

    private static string Describe(string name, string mask) => string.IsNullOrEmpty(mask) ? null : name + ": " + mask;
  }
}
