// Stand-in for the incremental builder's caches of the copy tasks' results, keyed by
// "{solution path}:{project guid}:{platform}:{configuration}".
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.CopyLocalHandling
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class CopyLocalFilesCaches
  {
    private readonly Dictionary<string, CopyTasksInfo> myValues = new Dictionary<string, CopyTasksInfo>();

    public void SetValue(string key, CopyTasksInfo value)
    {
      lock (myValues)
        myValues[key] = value;
    }

    public List<KeyValuePair<string, CopyTasksInfo>> GetAllValues()
    {
      lock (myValues)
        return myValues.ToList();
    }
  }
}
