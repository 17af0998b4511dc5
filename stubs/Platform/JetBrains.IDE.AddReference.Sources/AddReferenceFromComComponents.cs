// Stand-in for the platform's source of the Add Reference dialog's COM components: the registered COM components that a
// project may reference (the registry of COM classes is the host's; this stand-in finds none).
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.IDE.AddReference.Sources
{
  public class AddReferenceFromComComponents
  {
    public virtual IEnumerable<IAddReferenceItem> GetAddReferenceItems(Lifetime lifetime, IProject project) =>
      EmptyList<IAddReferenceItem>.Instance;
  }
}
