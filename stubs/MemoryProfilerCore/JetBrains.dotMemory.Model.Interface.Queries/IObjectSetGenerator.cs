// Stand-in for the memory profiler's filter that makes an object set out of a bigger one.
using System.Collections.Generic;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Model.Interface.Queries
{
  public interface IObjectSetGenerator
  {
    IEnumerable<ObjectNumber> GetObjectSet(IObjectSetReference superset, IExecutionController executionController);
  }
}
