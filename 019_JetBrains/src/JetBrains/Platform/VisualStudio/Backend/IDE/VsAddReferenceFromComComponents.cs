/*
 * Provides a demand-created solution component that overrides the COM add-reference source so that
 * it offers no add-reference items.
 */
#nullable enable
using System.Collections.Generic;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Collections;
using JetBrains.IDE.AddReference;
using JetBrains.IDE.AddReference.Sources;
using JetBrains.IDE.UI;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [SolutionComponent(Instantiation.Demand)]
  public class VsAddReferenceFromComComponents : AddReferenceFromComComponents
  {
    public override IEnumerable<IAddReferenceItem> GetAddReferenceItems(Lifetime lifetime, IProject project)
    {
      // The lifetime and project are ignored, and the shared empty list instance is returned on
      // every call.
      return EmptyList<IAddReferenceItem>.Instance;
    }
  }
}
