/*
 * Watches each project the frontend reports as added and sets the solution builder's
 * HasXamarinMacProjects flag to true once a project's type GUIDs include any of the GUIDs in
 * ourIds. The handler only ever sets the flag to true and never resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder
{
  [SolutionComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  internal class MacProjectChecker
  {
    /// <summary>
    /// Parsed into a HashSet in the constructor, so each entry must be valid GUID text or
    /// Guid.Parse throws while the component is being created.
    /// </summary>
    private static readonly string[] ourIds = new[]
    {
      "E613F3A2-FE9C-494F-B74E-F63BCB86FEA6",
      "6BC8ED88-2882-458C-8E55-DFD12B67127B",
      "F5B4F3BC-B597-4E2B-B552-EF5D8A32436F",
      "FEACFBD2-3405-455C-9665-78FE426C6842",
      "8FFB629D-F513-41CE-95D2-7ECE97B6EEEC",
      "EE2C853D-36AF-4FDB-B1AD-8E90477E2198",
      "1C533B1C-72DD-4CB1-9F6B-BF11D93BCFBE",
      "948B3504-5B70-4649-8FE4-BDE1FB46EC69",
      "42C0BBD9-55CE-4FC1-8D90-A7348ABAFB23",
      "A3F8F2AB-B479-4A4A-A458-A89E7DC349F1",
      "06FA79CB-D6CD-4721-BB4B-1BD202089C55"
    };

    public MacProjectChecker(
      [NotNull] Lifetime lifetime, [NotNull] ILogger logger, [NotNull] IProjectsFrontToBackInterop projects,
      IVsSolutionBuilderInterop solutionBuilderInterop)
    {
      var ids = new HashSet<Guid>(ourIds.Select(Guid.Parse));
      projects.ProjectAdded.Advise(lifetime, data =>
      {
        // Projects with none of the listed type GUIDs return here, and so do projects with an
        // empty ProjectTypeGuids list.
        if (!data.ProjectProperties.ProjectTypeGuids.Any(x => ids.Contains(x)))
          return;

        logger.Verbose("Project {0} for mac.", data.Name);

        // Setting true again for a second matching project leaves the value unchanged.
        solutionBuilderInterop.HasXamarinMacProjects.Value = true;
      });
    }
  }
}
