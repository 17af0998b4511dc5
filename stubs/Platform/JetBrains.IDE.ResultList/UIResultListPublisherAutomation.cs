// Stand-in for the platform's publisher of a list of results: when one of its items is executed, the list becomes the
// current one that the next and previous result go through, until another is, or the lifetime ends.
using JetBrains.Application.ResultList;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.ResultList
{
  public class UIResultListPublisherAutomation
  {
    public UIResultListPublisherAutomation(Lifetime lifetime, ResultListManager resultListManager, IResultListHandler handler)
    {
      ItemExecuted = new SimpleSignal("UIResultListPublisherAutomation.ItemExecuted");
      ItemExecuted.Advise(lifetime, () =>
      {
        var definition = new LifetimeDefinition();
        lifetime.OnTermination(definition.Terminate);
        resultListManager.PublishResultList(definition, handler);
      });
    }

    public ISimpleSignal ItemExecuted { get; }
  }
}
