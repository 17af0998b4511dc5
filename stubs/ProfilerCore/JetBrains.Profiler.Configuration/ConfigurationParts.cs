// Stand-in for the profiler's handling of the parts of a configuration (target, measurement, host and core options):
// their plain settings (text, numbers, flags, enums, versions) are what is written, compared, copied and described.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace JetBrains.Profiler.Configuration
{
  internal static class ConfigurationParts
  {
    public static IEnumerable<PropertyInfo> PlainSettings(object part) =>
      part.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && IsPlain(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType));

    private static bool IsPlain(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Version);

    public static string ToText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>A new part of the same kind with the same settings.</summary>
    public static T Copy<T>(T part) where T : class
    {
      if (part == null)
        return null;
      var copy = (T) Activator.CreateInstance(part.GetType());
      foreach (var property in part.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
        property.SetValue(copy, property.GetValue(part));
      return copy;
    }

    /// <summary>One main description for each plain setting that has a value, named in words ("File name").</summary>
    public static IEnumerable<DescriptionProperty> Describe(object part)
    {
      if (part == null)
        return Enumerable.Empty<DescriptionProperty>();
      return PlainSettings(part).Select(p => new {Property = p, Value = p.GetValue(part)}).Where(x => x.Value != null).Select(x =>
        new DescriptionProperty(IdOf(part.GetType(), x.Property.Name), Words(x.Property.Name), x.Value, new[] {ToText(x.Value)}, DescriptionPropertyFlags.Main)).ToList();
    }

    private static Guid IdOf(Type type, string name)
    {
      using (var md5 = MD5.Create())
        return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(type.FullName + "." + name)));
    }

    private static string Words(string name)
    {
      var words = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ").ToLowerInvariant();
      return char.ToUpperInvariant(words[0]) + words.Substring(1);
    }
  }
}
