// Stand-in for the product's manager of occurrences' presentation: an occurrence is described by the first presenter
// that applies to it, among those marked [OccurrencePresenter] in the loaded assemblies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  [ShellComponent]
  public class OccurrencePresentationManager
  {
    private readonly Lazy<List<IOccurrencePresenter>> myPresenters = new Lazy<List<IOccurrencePresenter>>(() =>
      AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic).SelectMany(LoadableTypes)
        .Where(type => type.IsDefined(typeof(OccurrencePresenterAttribute), false) && typeof(IOccurrencePresenter).IsAssignableFrom(type))
        .Select(type => (IOccurrencePresenter) Activator.CreateInstance(type)).ToList());

    public static OccurrencePresentationManager Instance => Shell.Instance.GetComponent<OccurrencePresentationManager>();

    /// <summary>A new menu item that describes the occurrence.</summary>
    public IMenuItemDescriptor DescribeOccurrence(IOccurrence occurrence, OccurrencePresentationOptions options)
    {
      var descriptor = new SimpleMenuItem((JetBrains.UI.RichText.RichText) null);
      DescribeOccurrence(descriptor, occurrence, options);
      return descriptor;
    }

    /// <summary>A new menu item that describes the occurrence found by a go-to search; the stand-ins' searches tell no
    /// matching characters to mark.</summary>
    public IMenuItemDescriptor DescribeOccurrenceWithMatchingChars(IOccurrence occurrence, OccurrencePresentationOptions options,
      JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI.MatchingInfo matchingInfo) => DescribeOccurrence(occurrence, options);

    /// <summary>False when no presenter applies to the occurrence.</summary>
    public bool DescribeOccurrence(IMenuItemDescriptor descriptor, IOccurrence occurrence, OccurrencePresentationOptions options = null) =>
      myPresenters.Value.FirstOrDefault(presenter => presenter.IsApplicable(occurrence))?.Present(descriptor, occurrence,
        options ?? occurrence.PresentationOptions ?? new OccurrencePresentationOptions()) ?? false;

    private static Type[] LoadableTypes(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(type => type != null).ToArray();
      }
    }
  }
}
