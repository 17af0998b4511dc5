/*
 * Supplies shared resources: localized strings, the default XAML resource dictionary, keyboard
 * gestures and routed commands. The static constructor creates a ResourceManager on this assembly.
 * When the entry assembly embeds a resource with the same base name, it also creates a second
 * manager there, which takes precedence in string lookups. A key missing in both falls back to the
 * local "Unavailable" text. Gestures and commands are assembled from string resources named after
 * the command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;

namespace zaldaNia.Support
{
  /// <summary>
  /// Provides the default resource dictionary, localized strings, key gestures and commands.
  /// </summary>
  internal sealed class DataTemplates
  {
    private static readonly ResourceManager LocalResources;
    private static readonly ResourceManager ApplicationResources;
    private static readonly KeyGestureConverter GestureConverter;
    /// <summary>
    /// Loaded on first access of ResourceLookup and then cached for all later lookups, including
    /// the arrow templates.
    /// </summary>
    private static ResourceDictionary _resourceLookup;

    static DataTemplates()
    {
      LocalResources = new ResourceManager("zxGs.Y35W", typeof(DataTemplates).Assembly);
      var entryAssembly = Assembly.GetEntryAssembly();
      if (entryAssembly != null)
      {
        var resourceName = entryAssembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith("zxGs.Y35W.resources"));
        if (resourceName != null)
        {
          // Cuts the trailing ".resources", e.g. "App.Strings.resources" becomes "App.Strings",
          // because ResourceManager expects a base name.
          resourceName = resourceName.Substring(0, resourceName.LastIndexOf('.'));
          ApplicationResources = new ResourceManager(resourceName, entryAssembly);
        }
      }
      GestureConverter = new KeyGestureConverter();
    }

    /// <summary>
    /// Gets the resource dictionary that holds the default templates.
    /// </summary>
    internal static ResourceDictionary ResourceLookup
    {
      get
      {
        if (_resourceLookup == null)
        {
          _resourceLookup = (ResourceDictionary) Application.LoadComponent(new Uri("/" + new AssemblyName(typeof(DataTemplates).Assembly.FullName).Name + ";component/i18n/defaultsdictionary.xaml", UriKind.Relative));
        }
        return _resourceLookup;
      }
    }

    internal static string GetString(string key)
    {
      return Lookup(key) ?? LocalResources.GetString("Unavailable");
    }

    private static string Lookup(string key)
    {
      return FindApplicationString(key) ?? LocalResources.GetString(key);
    }

    private static string FindApplicationString(string key)
    {
      if (ApplicationResources == null)
        return null;
      return ApplicationResources.GetString(key);
    }

    internal static string Format(string key, object[] args)
    {
      var text = GetString(key);
      if (text == null)
        return GetString("Unavailable");
      // Without arguments the text is returned as stored, so braces in it need no escaping.
      if (args != null && args.Length != 0)
        text = string.Format(CultureInfo.CurrentCulture, text, args);
      return text;
    }

    [CanBeNull]
    internal static InputGestureCollection GetGestures(string name)
    {
      // For a name N the keys come from resource "NKey" and the display texts from
      // "NKeyDisplayString".
      return CreateGestures(name + "Key", name + "KeyDisplayString");
    }

    [CanBeNull]
    private static InputGestureCollection CreateGestures(string keys, string displayStrings)
    {
      keys = Lookup(keys);
      if (string.IsNullOrEmpty(keys))
        return null;
      displayStrings = Lookup(displayStrings);
      if (string.IsNullOrEmpty(displayStrings))
        return null;
      var gestures = new InputGestureCollection();
      var keyParts = keys.Split(';', StringSplitOptions.None);
      var displayParts = displayStrings.Split(';', StringSplitOptions.None);
      for (var i = 0; i < keyParts.Length; i++)
      {
        var key = keyParts[i];
        // Display parts are clamped to the last entry: keys "A;B;C" with displays "x;y" pair C
        // with "y".
        var display = displayParts[Math.Min(displayParts.Length - 1, i)];
        try
        {
          // A part the converter rejects with NotSupportedException is skipped, and the other
          // gestures are kept.
          var gesture = GestureConverter.ConvertFromInvariantString(key + "," + display) as InputGesture;
          if (gesture != null)
            gestures.Add(gesture);
        }
        catch (NotSupportedException)
        {
        }
      }
      // The collection is sealed read-only; an empty one is reported as null.
      gestures.Seal();
      if (gestures.Count > 0)
        return gestures;
      return null;
    }

    internal static RoutedUICommand CreateCommand(string name, Type ownerType)
    {
      return new RoutedUICommand(GetString(name), name, ownerType, GetGestures(name));
    }
  }
}
