using System.ComponentModel;
using System.Windows.Controls;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr;
using JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.CodeCompletion.Filters.Clr;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class ClrSymbolsFilterSettingsViewTests
  {
    /// <summary>
    /// The shell's provider makes the page that edits the filter: a mask set enables OK, a mask that is no (glob)
    /// name gets the page's error, kinds go to the filter from their text and back; the filter's line in the list
    /// names what is set.
    /// </summary>
    [Test]
    public void ThePageEditsTheFilterAndValidatesItsMasks()
    {
      using var lifetime = new LifetimeDefinition();
      var provider = (ClrSymbolsFilterSettingsViewProviderInteractive) new ComponentContainer(lifetime.Lifetime, "Shell")
        .Create(typeof(ClrSymbolsFilterSettingsViewProviderInteractive));
      var filter = new ClrSymbolsFilter();
      var page = (ClrSymbolsFilterSettingsView) provider.CreateConfigurationPage(filter);
      var errors = (IDataErrorInfo) page;

      Assert.That(page.Filter, Is.SameAs(filter));
      Assert.That(page.IsOkButtonEnabled, Is.False);
      page.SelectedElementKind = "Struct";
      Assert.That(page.IsOkButtonEnabled, Is.False, "a kind alone enables no OK");
      page.NamespaceMask = "System..Coll";
      Assert.That(page.IsOkButtonEnabled, Is.True);
      Assert.That(errors["NamespaceMask"], Is.EqualTo("Please provide a valid namespace mask"));
      page.NamespaceMask = "System.Coll*";
      Assert.That(errors["NamespaceMask"], Is.Null);
      page.AssemblyMask = "System.*";
      Assert.That(errors["AssemblyMask"], Is.EqualTo("Please provide a valid assembly mask"), "an assembly's mask takes no glob");
      page.AssemblyMask = "mscorlib";
      Assert.That(errors["AssemblyMask"], Is.Null);
      page.SelectedTypeParameterKind = "With Type Parameters";

      Assert.That(filter.ElementKind, Is.EqualTo(ElementKind.StructKind));
      Assert.That(filter.HasTypeParameters, Is.EqualTo(TypeParametersKind.WithTypeParameters));
      Assert.That(filter.NamespaceMaskString, Is.EqualTo("System.Coll*"));
      Assert.That(page.SelectedElementKind, Is.EqualTo("Struct"));
      Assert.That(page.AllTypeParameterKinds, Is.EqualTo(new[] {"Any", "With Type Parameters", "Without Type Parameters"}));

      var line = (TextBlock) ((ContentControl) provider.CreateFilterView(filter)).Content;
      Assert.That(line.Text, Is.EqualTo("Assembly: mscorlib, Namespace: System.Coll*, Struct, With Type Parameters"));
    }
  }
}
