// Stand-in for the product's descriptor of inspection results shown in the inspection window: its title and lifetime,
// and the calculation of its results, which can be stopped and done again.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  public interface IInspectionResultDescriptor
  {
    LifetimeDefinition LifetimeDefinition { get; }

    IProperty<string> Title { get; }

    Action StopAction { set; }

    Action RefreshAction { set; }

    void SetCalculationLifetime(Lifetime calculationLifetime);
  }
}
