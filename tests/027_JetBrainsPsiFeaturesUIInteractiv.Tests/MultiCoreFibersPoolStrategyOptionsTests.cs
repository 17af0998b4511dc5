using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Internal.MelbeTra.Options;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class MultiCoreFibersPoolStrategyOptionsTests
  {
    [Test]
    public void TheOptionShowsAndSetsThePoolsStrategy()
    {
      var lifetime = new LifetimeDefinition();
      MultiCoreFibersPool.Strategy = MultiCoreFiberStrategy.AllExceptFirst;
      var viewModel = (MultiCoreFibersPoolStrategyOptionsViewModel)
        new MultiCoreFibersPoolStrategyOptionsProviderInteractive().CreateViewModel(lifetime.Lifetime, "Fibers");

      Assert.That(viewModel.MultiCoreFiberStrategyProperty.Value, Is.EqualTo("AllExceptFirst"));
      Assert.That(viewModel.AllEnumValues, Is.EqualTo(new[] {"All", "AllExceptFirst", "NoAsyncPipeline"}));

      viewModel.MultiCoreFiberStrategyProperty.Value = "NoAsyncPipeline";
      Assert.That(MultiCoreFibersPool.Strategy, Is.EqualTo(MultiCoreFiberStrategy.NoAsyncPipeline));

      var keywords = viewModel.GetKeywords().ToList();
      Assert.That(keywords.Select(keyword => keyword.Text), Is.EqualTo(new[] {"Fibers", "All", "AllExceptFirst", "NoAsyncPipeline"}));
      Assert.That(keywords.Skip(1).Cast<HiddenOptionsPageKeyword>().Select(keyword => keyword.Parent), Has.All.SameAs(keywords[0]));
      lifetime.Terminate();
    }
  }
}
