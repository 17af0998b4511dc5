// Stand-in for the platform's voter on whether the product may start (or go on running): the host asks each voter for
// a property of its verdict, the voters of higher priority first.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Environment
{
  public interface IProductCanBeStarted
  {
    double Priority { get; }

    IProperty<ProductCanBeStartedVerdict> CreateCanBeStarted(Lifetime lifetime);
  }
}
