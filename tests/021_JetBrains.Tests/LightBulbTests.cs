using System.Linq;
using System.Text;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.IDE.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs14.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs15.LightBulbs;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.Threading;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text.Editor;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class LightBulbTests
  {
    private readonly Mock<IWpfTextView> myView = new Mock<IWpfTextView>();

    public LightBulbTests() => myView.Setup(view => view.Properties).Returns(new Microsoft.VisualStudio.Utilities.PropertyCollection());
    private readonly Mock<ILightBulbBroker2> myBroker = new Mock<ILightBulbBroker2>();
    private readonly ISuggestedActionCategorySet myAll = new Categories("Any");
    private readonly ISuggestedActionCategorySet myFixes = new Categories("CodeFix");
    private readonly ILightBulbSession mySession = Mock.Of<ILightBulbSession>();

    private object[] VisualStudioServices() =>
      new object[] {myBroker.Object, Mock.Of<ISuggestedActionCategoryRegistryService>(registry => registry.Any == myAll)};

    /// <summary>The light bulb of a text control shows only the categories that Visual Studio's providers have actions
    /// of; with none, no light bulb is made.</summary>
    [Test]
    public void TheLightBulbOfATextControlShowsTheCategoriesThatHaveActions()
    {
      using var lifetime = new LifetimeDefinition();
      var visualStudio = new VisualStudio2019(lifetime.Lifetime, VisualStudioServices());
      var adapter = visualStudio.Shell.GetComponents<VsLightbulbAdapter>().Single();
      var textControl = new VsTextControlDevTen(new RunningTextControls(), null, new JetBrains.DocumentModel.Document("class C {}", Encoding.UTF8), myView.Object);
      myBroker.Setup(broker => broker.CanCreateSession(myAll, myView.Object)).Returns(true);
      myBroker.Setup(broker => broker.CreateSession(myAll, myView.Object, myFixes)).Returns(mySession);

      myBroker.Setup(broker => broker.GetSuggestedActionCategoriesAsync(myAll, myView.Object, CancellationToken.None)).ReturnsAsync(myFixes);
      Assert.That(adapter.ShowLightBulbAsync(textControl, CancellationToken.None).Result, Is.SameAs(mySession));
      Mock.Get(mySession).Verify(session => session.Expand());

      myBroker.Setup(broker => broker.GetSuggestedActionCategoriesAsync(myAll, myView.Object, CancellationToken.None)).ReturnsAsync(new Categories());
      Assert.That(adapter.ShowLightBulbAsync(textControl, CancellationToken.None).Result, Is.Null);
      myBroker.Verify(broker => broker.CreateSession(It.IsAny<ISuggestedActionCategorySet>(), It.IsAny<ITextView>()), Times.Never);
    }

    /// <summary>The light bulb of a text control that Visual Studio opened is made on the main thread with the
    /// categories asked for, unless Visual Studio can't make one for the view.</summary>
    [Test]
    public void TheLightBulbOfAnOpenTextControlIsMadeWhenVisualStudioCan()
    {
      using var lifetime = new LifetimeDefinition();
      var visualStudio = new VisualStudio2019(lifetime.Lifetime, VisualStudioServices());
      var textControl = visualStudio.OpenTextControl(lifetime.Lifetime, new VsTextControlDevTenEnvoy(myView.Object));
      var adapter = textControl.GetComponents<VsLightBulbAdapter15>().Single();
      myBroker.Setup(broker => broker.CreateSession(myAll, myView.Object, myAll)).Returns(mySession);

      var refused = adapter.ShowLightBulbAsync(lifetime.Lifetime);
      Assert.That(refused.IsCompleted && refused.Result == null);

      myBroker.Setup(broker => broker.CanCreateSession(myAll, myView.Object)).Returns(true);
      var shown = adapter.ShowLightBulbAsync(lifetime.Lifetime);
      JetDispatcher.Run(() => !shown.IsCompleted, System.TimeSpan.FromSeconds(10));
      Assert.That(shown.Result, Is.SameAs(mySession));
    }

    private sealed class Categories : System.Collections.Generic.List<string>, ISuggestedActionCategorySet
    {
      public Categories(params string[] categories) : base(categories)
      {
      }
    }
  }
}
