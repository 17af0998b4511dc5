// Stand-in for the profiler's profiling configuration: the target, the kind of measurement, and the host's and core's
// options. Read back from XML in the stand-in's own plain form: each child element of the given element names a
// property, its "type" attribute the class to make, and its other attributes and child elements that object's
// settings (ConfigurationParts); it is written so too. Two configurations are equal when they are written alike; a
// copy has copies of the parts.
using System;
using System.Xml;
using JetBrains.Profiler.Configuration.HostParameters;
using JetBrains.Profiler.Configuration.Info;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Factories;

namespace JetBrains.Profiler.Configuration
{
  public class ProfileConfiguration : IEquatable<ProfileConfiguration>, IHostXmlExternalizable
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
        property.SetValue(this, ConfigurationParts.Read(child, resurrector.Resurrect(child.GetAttribute("type"))));
      }
    }

    public void WriteToXml(XmlElement element)
    {
      foreach (var property in GetType().GetProperties())
      {
        var part = property.GetValue(this);
        if (part == null)
          continue;
        var child = (XmlElement) element.AppendChild(element.OwnerDocument.CreateElement(property.Name));
        child.SetAttribute("type", part.GetType().Name);
        ConfigurationParts.Write(child, part);
      }
    }

    public ProfileConfiguration Clone() => new ProfileConfiguration
    {
      Argument = ConfigurationParts.Copy(Argument),
      Info = ConfigurationParts.Copy(Info),
      HostParameters = ConfigurationParts.Copy(HostParameters),
      HostOptions = ConfigurationParts.Copy(HostOptions),
      CoreOptions = ConfigurationParts.Copy(CoreOptions)
    };

    public bool Equals(ProfileConfiguration other) => other != null && other.ToXmlText() == ToXmlText();

    public override bool Equals(object obj) => Equals(obj as ProfileConfiguration);

    public override int GetHashCode() => ToXmlText().GetHashCode();

    private string ToXmlText()
    {
      var element = new XmlDocument().CreateElement("Configuration");
      WriteToXml(element);
      return element.OuterXml;
    }
  }
}
