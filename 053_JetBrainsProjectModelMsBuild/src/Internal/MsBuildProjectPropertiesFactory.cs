/*
 * Chooses the one properties factory extension that applies to a project's type GUID and lets it
 * create the properties. All applicable MsBuildProjectPropertiesFactoryBase parts are taken from
 * the extensions container, overridden components are filtered out, and exactly one must remain.
 */
using System;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.ProjectModel.MsBuild.Extensions;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CPP;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildProjectPropertiesFactory
  {
    private readonly ProjectModelExtensionsContainer myContainer;
    private readonly ProjectPropertiesFactory myProjectPropertiesFactory;
    public MsBuildProjectPropertiesFactory(ProjectModelExtensionsContainer container, 
      ProjectPropertiesFactory projectPropertiesFactory)
    {
      myContainer = container;
      myProjectPropertiesFactory = projectPropertiesFactory;
    }

    public IProjectProperties CreateProjectProperties(IMsBuildProject msBuildProject, 
      ProjectInstance projectInstance, ProjectPropertiesFactoryParameters parameters)
    {
      // The base factory's IsApplicable always returns true, so it is a candidate for every
      // project type before filtering.
      var loaders = myContainer.GetParts<MsBuildProjectPropertiesFactoryBase>(factory => 
        factory.IsApplicable(msBuildProject, parameters.ProjectTypeGuid)).ToList()
        .FilterOverriddenComponents().ToList();

      // Logger.Fail reports the remaining candidates' type names.
      if (loaders.Count != 1)
      {
        Logger.Fail("Single applicable loader is expected: {0}",
          string.Join(",", loaders.Select(x => x.GetType().ToString()).ToArray()));
      }

      // If zero or several loaders remain when this is reached, Single() throws
      // InvalidOperationException.
      var selectedLoader = loaders.Single();
      return selectedLoader.CreateProjectProperties(myProjectPropertiesFactory, msBuildProject, projectInstance, parameters);
    }
  }
}
