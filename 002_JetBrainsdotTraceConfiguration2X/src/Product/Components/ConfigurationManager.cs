/*
 * Opens profiling configurations, each in its own component container. Both the new and the edit
 * paths build a ProfileConfigurationGrain whose lifetime is nested in the manager's lifetime.
 * OpenConfigCore then composes a container over the ConfigurationComponent catalog, which creates
 * the pipeline, view-model provider and window for that configuration. Terminating a grain's
 * lifetime disposes its container and removes its entry from the open list.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Extensibility;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Components
{
  [ShellComponent]
  public class ConfigurationManager
  {
    private readonly Lifetime                        myLifetime;
    private readonly ConfigurationSerializer         mySerializer;
    private readonly IComponentContainer             myParentContainer;
    private readonly ShellPartCatalogSet             myCatalogueSet;
    /// <summary>
    /// One entry per open configuration, pairing the grain with its container. An entry is removed
    /// when the grain's lifetime terminates.
    /// </summary>
    private readonly List<Pair<ProfileConfigurationGrain, ComponentContainer>> myOpenedConfigurations
      = new List<Pair<ProfileConfigurationGrain, ComponentContainer>>();

    public ConfigurationManager([NotNull] Lifetime lifetime,
      [NotNull] ConfigurationSerializer serializer,
      [NotNull] IComponentContainer parentContainer,
      [NotNull] ShellPartCatalogSet catalogueSet)
    {
      if (serializer == null) throw new ArgumentNullException("serializer");
      if (parentContainer == null) throw new ArgumentNullException("parentContainer");
      if (catalogueSet == null) throw new ArgumentNullException("catalogueSet");

      myLifetime = lifetime;
      mySerializer = serializer;
      myParentContainer = parentContainer;
      myCatalogueSet = catalogueSet;
    }

    /// <summary>
    /// The container lives on the grain's lifetime. ChainTo lets configuration components resolve
    /// shell components from the parent container. Registering the grain and this manager lets
    /// those components take them as constructor parameters.
    /// </summary>
    private void OpenConfigCore([NotNull] ProfileConfigurationGrain profileConfiguration)
    {
      if (profileConfiguration == null) throw new ArgumentNullException("profileConfiguration");

      ComponentContainer configurationScope = new ComponentContainer(profileConfiguration.Lifetime, "ProfileConfiguration")
        .RegisterCatalog<ConfigurationComponentAttribute>(myCatalogueSet)
        .ChainTo(myParentContainer)
        .Register(profileConfiguration)
        .Register(this);
      // Compose instantiates the registered catalog parts. This is where the configuration's
      // window is created and shown.
      configurationScope.Compose();

      // Tying the entry to the grain's lifetime removes it automatically when the configuration is
      // closed.
      myOpenedConfigurations.Add(profileConfiguration.Lifetime, new Pair<ProfileConfigurationGrain, ComponentContainer>(profileConfiguration, configurationScope));
    }

    public void CreateNewConfig()
    {
      OpenConfigCore(new ProfileConfigurationGrain(myLifetime));
    }

    public void EditConfig(FileSystemPath configFile)
    {
      // A null result is treated as an unreadable file. The user sees an error and no
      // configuration is opened.
      var config = mySerializer.ReadConfigurationFromXml(configFile);
      if (config == null)
      {
        MessageBox.ShowError("Invalid file format");
        return;
      }

      OpenConfigCore(new ProfileConfigurationGrain(myLifetime, configFile, config));
    }
  }
}
