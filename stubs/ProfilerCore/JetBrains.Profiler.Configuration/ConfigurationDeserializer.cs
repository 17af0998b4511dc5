// Stand-in for the profiler's reading of a profiling configuration from the XML that a snapshot or a settings entry
// keeps, created on demand; the XML is the stand-in's own plain form (ProfileConfiguration.ReadFromXml).
using System;
using System.Xml;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Profiler.Factories;

namespace JetBrains.Profiler.Configuration
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class ConfigurationDeserializer
  {
    private readonly IHostXmlResurrector myResurrector;

    public ConfigurationDeserializer(IHostXmlResurrector resurrector)
    {
      myResurrector = resurrector;
    }

    /// <summary>The configuration; null for no XML, or XML that holds none that can be read.</summary>
    public ProfileConfiguration TryDeserializeProfileConfiguration(string xml)
    {
      if (string.IsNullOrEmpty(xml))
        return null;
      try
      {
        var document = new XmlDocument();
        document.LoadXml(xml);
        var configuration = new ProfileConfiguration();
        configuration.ReadFromXml(myResurrector, document.DocumentElement);
        return configuration;
      }
      catch (Exception exception) when (exception is XmlException || exception is FactoryNotFoundException || exception is FormatException)
      {
        return null;
      }
    }
  }
}
