// Stand-in for the platform's manager of localized resources.
using System;
using System.Resources;

namespace JetBrains.Application.I18n
{
  /// <summary>The strings of an assembly's resources of one name.</summary>
  public class JetResourceManager
  {
    private readonly ResourceManager myResources;

    public JetResourceManager(ResourceManager resources)
    {
      myResources = resources;
    }

    /// <summary>Formats the strings of choices (plurals); null where the resources hold no rules for them.</summary>
    public JetBrains.Application.I18n.Plurals.ChoiceFormatter ChoiceFormatter => null;

    /// <summary>The string of the name; null when the resources have none.</summary>
    public virtual string GetString(string name)
    {
      try
      {
        return myResources?.GetString(name);
      }
      catch (MissingManifestResourceException)
      {
        return null;
      }
    }

    /// <summary>The string of the name in the culture (without one, the current culture's); null when the resources
    /// have none.</summary>
    public string GetString(string name, System.Globalization.CultureInfo culture)
    {
      if (culture == null)
        return GetString(name);
      try
      {
        return myResources?.GetString(name, culture);
      }
      catch (MissingManifestResourceException)
      {
        return null;
      }
    }
  }
}
