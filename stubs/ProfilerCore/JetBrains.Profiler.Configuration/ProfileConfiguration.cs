// Stand-in for the profiler's profiling configuration: the target, the kind of measurement, and the host's and core's
// options. Read back from XML in the stand-in's own plain form: each child element of the given element names a
// property, its "type" attribute the class to make, and its other attributes that object's plain properties.
using System;
using System.Xml;
using JetBrains.Profiler.Configuration.HostParameters;
using JetBrains.Profiler.Configuration.Info;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Factories;

namespace JetBrains.Profiler.Configuration
{
  public class ProfileConfiguration
  {
    public IArgument Argument { get; set; }

    public IInfo Info { get; set; }

    public IHostParameters HostParameters { get; set; }

    public IHostOptions HostOptions { get; set; }

    public ICoreOptions CoreOptions { get; set; }

    public void ReadFromXml(IHostXmlResurrector resurrector, XmlElement element)
    {
      foreach (XmlNode node in element.ChildNodes)
      {
        if (!(node is XmlElement child) || GetType().GetProperty(child.Name) is not { } property)
          continue;
        var part = resurrector.Resurrect(child.GetAttribute("type"));
        foreach (XmlAttribute attribute in child.Attributes)
        {
          var partProperty = part.GetType().GetProperty(attribute.Name);
          if (partProperty == null)
            continue;
          var type = Nullable.GetUnderlyingType(partProperty.PropertyType) ?? partProperty.PropertyType;
          partProperty.SetValue(part, type.IsEnum ? Enum.Parse(type, attribute.Value) : type == typeof(Version) ? Version.Parse(attribute.Value) : Convert.ChangeType(attribute.Value, type));
        }
        property.SetValue(this, part);
      }
    }
  }
}
