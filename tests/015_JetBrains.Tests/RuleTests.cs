using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Application.Alter;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon.ProjectModel.Tasks;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace VisualStudioProtocol.Tests
{
  [TestFixture]
  public class RuleTests
  {
    /// <summary>
    /// With the project model's marshallers registered, a descriptor of an element travels as its kind says: none,
    /// a project (its compact form), or any other descriptor (written with its class); a tag that no kind has fails.
    /// </summary>
    [Test]
    public void SearchDescriptorsKeepTheirKindThroughTheMarshaller()
    {
      var facade = new ReflectionSerializersFacade(new ProxyGenerator());
      new RdProjectModelMarshallers(new ProjectPropertiesFactory(), new ProjectFilePropertiesFactory()).OnCreated(facade);
      var pair = facade.Serializers.GetOrRegisterSerializerPair(typeof(IProjectModelElementSearchDescriptor));
      var project = new ProjectSearchDescriptor(Guid.NewGuid());
      var file = new FileDescriptor {Path = "src/A.cs"};

      var stream = new MemoryStream();
      using (var writer = new UnsafeWriter(stream))
        foreach (var descriptor in new IProjectModelElementSearchDescriptor[] {null, project, file})
          pair.GetWriter<IProjectModelElementSearchDescriptor>()(null, writer, descriptor);
      stream.Position = 0;
      var reader = new UnsafeReader(stream);
      var read = pair.GetReader<IProjectModelElementSearchDescriptor>();
      Assert.That(read(null, reader), Is.Null);
      Assert.That(read(null, reader), Is.EqualTo(project));
      Assert.That(((FileDescriptor) read(null, reader)).Path, Is.EqualTo("src/A.cs"));
      Assert.That(stream.Position, Is.EqualTo(stream.Length));

      var bad = new MemoryStream(BitConverter.GetBytes(7));
      Assert.Throws<ArgumentOutOfRangeException>(() => read(null, new UnsafeReader(bad)));
    }

    /// <summary>A descriptor of a file, of a class that the project model's marshaller has no compact form of.</summary>
    private sealed class FileDescriptor : IProjectFileSearchDescriptor
    {
      public string Path;
    }

    /// <summary>
    /// A replacement is cut down to what differs: the common start and end leave both texts and the range, but for the
    /// characters of context asked for.
    /// </summary>
    [Test]
    public void OptimizedDocumentRequestKeepsOnlyTheChange()
    {
      var request = new AlterDocumentRequest(new RunningDocumentId(3), new TextRange(10, 17), "abcXdef", "abcYYdef", 40, TextModificationSide.NotSpecified);

      var optimized = request.Optimize();

      Assert.That(optimized.OldRange, Is.EqualTo(new TextRange(13, 14)));
      Assert.That(optimized.OldText, Is.EqualTo("X"));
      Assert.That(optimized.NewText, Is.EqualTo("YY"));
      Assert.That(optimized.DocumentId, Is.EqualTo(new RunningDocumentId(3)));

      // With context, and with the document length unknown (0) as a document change leaves it.
      var withContext = new AlterDocumentRequest(new RunningDocumentId(3), new TextRange(10, 17), "abcXdef", "abcYYdef", 0, TextModificationSide.NotSpecified).Optimize(1);
      Assert.That(withContext.OldRange, Is.EqualTo(new TextRange(12, 15)));
      Assert.That(withContext.OldText, Is.EqualTo("cXd"));
      Assert.That(withContext.NewText, Is.EqualTo("cYYd"));
    }

    /// <summary>
    /// A commit's revision hashes its parent and its request, not its message: both processes name the same commit
    /// alike, and the same request on another parent is another revision.
    /// </summary>
    [Test]
    public void CommitRevisionFollowsParentAndRequest()
    {
      using (var ends = new ShellEnds())
      {
        var frontend = new AlterSerializer(ends.Frontend, ends.Frontend.Protocol);
        var backend = new AlterSerializer(ends.Backend, ends.Backend.Protocol);
        var typing = new AlterTypingRequest(new RunningTextControlId(1), 'x');

        var first = frontend.CreateCommit(AlterRevisionId.Initial, typing, "typed");
        Assert.That(backend.CreateCommit(AlterRevisionId.Initial, new AlterTypingRequest(new RunningTextControlId(1), 'x')).Id, Is.EqualTo(first.Id));
        Assert.That(first.Id, Is.Not.EqualTo(AlterRevisionId.Initial));
        Assert.That(frontend.CreateCommit(first.Id, typing).Id, Is.Not.EqualTo(first.Id));
        Assert.That(frontend.CreateCommit(AlterRevisionId.Initial, new AlterTypingRequest(new RunningTextControlId(1), 'y')).Id, Is.Not.EqualTo(first.Id));
      }
    }

    /// <summary>
    /// The load stage is released to every state only once each state can run it; a state that says so twice does
    /// not count twice.
    /// </summary>
    [Test]
    public void LoadStageIsReleasedOnceEveryStateCanRunIt()
    {
      Lifetime.Using(lifetime =>
      {
        var released = new List<string>();
        var states = new List<SolutionLoadTaskSchedulerSynchronizationState>();
        var canRun = new List<IProperty<SolutionLoadTaskKinds?>>();
        foreach (var id in new[] {"frontend", "backend", "roslyn"})
        {
          var state = new SolutionLoadTaskSchedulerSynchronizationState(id);
          var property = new Property<SolutionLoadTaskKinds?>(id);
          state.Bind(lifetime, property, kind =>
          {
            released.Add(id);
            return Task.CompletedTask;
          });
          states.Add(state);
          canRun.Add(property);
        }
        SolutionLoadTaskSchedulerSynchronizer.Synchronize(lifetime, Logger.GetLogger("test"), states.ToArray());

        canRun[0].Value = SolutionLoadTaskKinds.Open;
        canRun[1].Value = SolutionLoadTaskKinds.Open;
        canRun[1].Value = null;
        canRun[1].Value = SolutionLoadTaskKinds.Open;
        Assert.That(released, Is.Empty);
        canRun[2].Value = SolutionLoadTaskKinds.Open;
        Assert.That(released, Is.EqualTo(new[] {"frontend", "backend", "roslyn"}));
        return 0;
      });
    }
  }
}
