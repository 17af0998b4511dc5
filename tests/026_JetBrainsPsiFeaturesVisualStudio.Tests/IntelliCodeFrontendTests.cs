using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Features.IntelliSense;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense;
using JetBrains.TextControl.Transport;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Interop.Declarations;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class IntelliCodeFrontendTests
  {
    private LifetimeDefinition myLifetime;
    private Dictionary<string, bool> myOptions;
    private Mock<IEditorOptions> myEditorOptions;
    private TransportTextControl myTransport;
    private IVsTextControlCommandInterceptionProhibited myFrontend;

    /// <summary>A text control opened in a view whose editor shows Visual Studio's gray text, with the frontend made
    /// by the text control's container as the IDE makes it.</summary>
    [SetUp]
    public void OpenTextControl()
    {
      myLifetime = new LifetimeDefinition();
      myOptions = new Dictionary<string, bool>
      {
        ["IntelliCodeGrayTextEnabledOption"] = true, ["IntelliCodeGrayTextDisplayedOption"] = true,
        ["IntelliCodeCommitOnRightArrowOption"] = false,
      };
      myEditorOptions = new Mock<IEditorOptions>();
      myEditorOptions.Setup(o => o.IsOptionDefined(It.IsAny<EditorOptionKey<bool>>(), false))
        .Returns((EditorOptionKey<bool> key, bool _) => myOptions.ContainsKey(key.Name));
      myEditorOptions.Setup(o => o.GetOptionValue(It.IsAny<EditorOptionKey<bool>>()))
        .Returns((EditorOptionKey<bool> key) => myOptions[key.Name]);
      myEditorOptions.Setup(o => o.SetOptionValue(It.IsAny<EditorOptionKey<bool>>(), It.IsAny<bool>()))
        .Callback((EditorOptionKey<bool> key, bool value) => SetOption(key.Name, value));
      var view = new Mock<IWpfTextView>();
      view.Setup(v => v.Properties).Returns(new PropertyCollection());
      view.Setup(v => v.Options).Returns(myEditorOptions.Object);
      var folder = Path.Combine(Path.GetTempPath(), "026-intellicode-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      myLifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      var assembly = typeof(VsIntellisenseHostSinceVs16).Assembly.Location;
      File.Copy(assembly, Path.Combine(folder, Path.GetFileName(assembly)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019EditingZone));
      myTransport = new TransportTextControl();
      new JetDispatcher();
      var textControl = new ComponentContainer(myLifetime.Lifetime, "TextControl")
        .RegisterCatalog<VsTextControlComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(new VsTextControlDevTenEnvoy(view.Object)).Register(myTransport).Register(new ShellThreading())
        .Register(new ProductConfigurations()).Register(Logger.GetLogger("TextControl"));
      textControl.Compose();
      myFrontend = textControl.GetComponents<IVsTextControlCommandInterceptionProhibited>().Single();
    }

    [TearDown]
    public void CloseTextControl() => myLifetime.Terminate();

    private void SetOption(string name, bool value)
    {
      myOptions[name] = value;
      myEditorOptions.Raise(o => o.OptionChanged += null, new EditorOptionChangedEventArgs(name));
    }

    /// <summary>Tab is left to Visual Studio while its gray text is shown (Right Arrow instead where the editor commits
    /// on it), and both are intercepted once the gray text is gone.</summary>
    [Test]
    public void TheKeyThatCommitsVisualStudiosGrayTextIsLeftToVisualStudioWhileItIsShown()
    {
      var tab = new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.TAB);
      var right = new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.RIGHT);
      var typeChar = new CommandID(VsKnownCommands.VsStd2KCmdGuid, 1);

      Assert.That(myFrontend.DoNotIntercept(tab), Is.True);
      Assert.That(myFrontend.DoNotIntercept(right), Is.False);
      Assert.That(myFrontend.DoNotIntercept(typeChar), Is.False);
      SetOption("IntelliCodeCommitOnRightArrowOption", true);
      Assert.That(myFrontend.DoNotIntercept(right), Is.True);
      Assert.That(myFrontend.DoNotIntercept(tab), Is.False);
      SetOption("IntelliCodeGrayTextDisplayedOption", false);
      Assert.That(myFrontend.DoNotIntercept(right), Is.False);
    }

    /// <summary>While the product's lookup is shown Visual Studio's gray text is turned off, and the user's setting is
    /// given back once the lookup closes.</summary>
    [Test]
    public void VisualStudiosGrayTextIsTurnedOffWhileTheLookupIsShown()
    {
      SetOption("IntelliCodeGrayTextDisplayedOption", false);
      var transport = new VsIntellisenseTextControlTransport();
      myTransport.PropertyBag.GetOrCreateProperty(VsIntellisenseTextControlTransport.PropertyBagId, null).Value = transport;
      JetDispatcher.Run(() => true, TimeSpan.FromMilliseconds(300));

      transport.IsMelbeTraLookupShown.Value = true;
      Assert.That(myOptions["IntelliCodeGrayTextEnabledOption"], Is.False);
      transport.IsMelbeTraLookupShown.Value = false;
      Assert.That(myOptions["IntelliCodeGrayTextEnabledOption"], Is.True);
    }
  }
}
