// Stand-in for the product's collector of parameter info's usage: a click that chose a signature is logged to the
// feature usage logger.
using System.Collections.Generic;
using JetBrains.UsageStatistics.FUS.Collectors;
using JetBrains.UsageStatistics.FUS.EventLog;
using JetBrains.UsageStatistics.FUS.EventLog.Fus;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  [CounterUsagesCollector(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class ParameterInfoUsagesCollector : CounterUsagesCollector
  {
    private readonly EventLogGroup myGroup;

    public ParameterInfoUsagesCollector(FeatureUsageLogger logger)
    {
      myGroup = new EventLogGroup("dotnet.parameter.info", "Parameter info", 1, logger);
    }

    public override EventLogGroup GetGroup() => myGroup;

    public void LogClick() => myGroup.Logger.Log(myGroup.Id, myGroup.Version, "clicked", new Dictionary<string, object>());
  }
}
