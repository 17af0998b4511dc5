/*
 * Turns rd data constants that describe project-model items into data rules, which resolve those
 * items against a data context only when the rules are evaluated. GetDataRules is an iterator that
 * yields one rule for each constant pattern it matches, and each rule wraps a lambda calling a
 * private resolver. Both resolvers look up IBackendProjectModelLocator in the context. They return
 * null when the locator or the searched items cannot be found, so the rule provides no data.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Core;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework.Actions.Backend;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.model2.References;
using JetBrains.ProjectModel.Search;
using JetBrains.Rider.Model;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  [ZoneMarker]
  public class ProjectModelDataRuleProvider : IRdDataRuleProvider, IRequire<IProjectModelZone>
  {
    private readonly ILogger myLogger;
    
    public ProjectModelDataRuleProvider(ILogger logger)
    {
      myLogger = logger;
    }
    
    public IEnumerable<IDataRule> GetDataRules(RdDataConstant constant)
    {
      if (constant is ProjectModelElementsDataConstant projectModelElementsDataConstant)
      {
        // The descriptor array is captured from the constant now, but the lookup runs each time
        // the rule is evaluated against a context.
        yield return new DataRule<IProjectModelElement[]>("ProjectModelElementsFromRdDataConstant",
          ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, context => GetProjectModelElements(context, projectModelElementsDataConstant.Value));
      }

      // This check does not depend on the first one, so the iterator yields zero, one or two rules
      // depending on which patterns the constant matches.
      if (constant is ReferencesFolderDescriptorDataConstant referencesFolderDescriptorDataConstant)
      {
        yield return new DataRule<ReferencesFolder>("ProjectModelElementsFromRdDataConstant",
          ProjectModelDataConstants.REFERENCES_FOLDER, context => GetReferencesFolder(context, referencesFolderDescriptorDataConstant.Value));
      }
    }

    private IProjectModelElement[] GetProjectModelElements(IDataContext context, IProjectModelElementSearchDescriptor[] projectModelElementSearchDescriptors)
    {
      var locator = context.TryGetComponent<IBackendProjectModelLocator>();
      if (locator == null)
        return null;

      // WhereNotNull drops descriptors that fail to resolve. For example, three descriptors with
      // one unresolved give a two-element array.
      var projectModelElements = projectModelElementSearchDescriptors
        .Select(element => element.TryFindProjectModelElement(locator, myLogger)).WhereNotNull()
        .ToArray();

      // An empty result becomes null instead of an empty array, so nothing is provided when no
      // descriptor resolved. This also covers an empty descriptor array.
      return projectModelElements.Length > 0 ? projectModelElements : null;
    }

    private ReferencesFolder GetReferencesFolder(IDataContext context, IReferencesFolderDescriptor referencesFolderDescriptor)
    {
      var locator = context.TryGetComponent<IBackendProjectModelLocator>();
      // The null-conditional skips the project lookup when the context has no locator. A missing
      // locator and a missing project both yield null.
      var ownerProject = locator?.TryFindProject(referencesFolderDescriptor.OwnerProject);
      return ownerProject != null ? new ReferencesFolder(ownerProject, referencesFolderDescriptor.Kind) : null;
    }
  }
}
