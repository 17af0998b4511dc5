/*
 * Plays both ends of the in-test server in one process. A test method is described by
 * TestMethodInfo and passed through binary serialization, as if it crossed the wire. It is then
 * bound again to a type and method from the assemblies in this test's directory and invoked on a
 * fixture from ServerObjectCache. The cache comes from GetInstance on one static container that
 * every test here shares. The last test checks that TaskResult carries a response or failures
 * through serialization and rethrows them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.Platform.Test.Integration.FrameworkCommon;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Server;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Tests
{
  /// <summary>What the in-test server does with a test that the client describes: the description crosses the wire,
  /// the server binds the method in the assembly beside it, makes or reuses the fixture, and reports the outcome.</summary>
  [TestFixture]
  public class InTestServerTests
  {
    /// <summary>
    /// Static, so every test uses the same cache, and the site assertion compares against this very
    /// instance.
    /// </summary>
    private static readonly IComponentContainer ourContainer = new ComponentContainer(Lifetime.Eternal, "InTestServer");

    /// <summary>
    /// The folder of this test assembly, where BuildMethodInfo and BuildType look for the
    /// assemblies they load.
    /// </summary>
    private static FileSystemPath BaseDirectory => FileSystemPath.Parse(Path.GetDirectoryName(typeof(InTestServerTests).Assembly.Location));

    /// <summary>
    /// A round trip through BinaryFormatter, so anything the server receives must be serializable
    /// and arrives as a new object, not the client's instance.
    /// </summary>
    private static T OverTheWire<T>(T value)
    {
      using (var stream = new MemoryStream())
      {
        new BinaryFormatter().Serialize(stream, value);
        stream.Position = 0;
        return (T) new BinaryFormatter().Deserialize(stream);
      }
    }

    private static object Run(TestMethodInfo methodInfo)
    {
      // Everything after this line works only on the deserialized copy.
      methodInfo = OverTheWire(methodInfo);
      var method = methodInfo.BuildMethodInfo(BaseDirectory);
      var type = methodInfo.ClassInfo.BuildType(BaseDirectory);
      // The constructor parameters come from the description; the cache hands back its existing
      // instance of the type when it holds one.
      var instance = ServerObjectCache.GetInstance(ourContainer).InstantiateTypeOrGetCached(type, methodInfo.ClassInfo.ConstructorParameters);
      return method.Invoke(instance, methodInfo.Parameters);
    }

    [Test]
    public void TheServerRunsTheDescribedMethodOnAFixtureThatHasItsSite()
    {
      // The int and string overloads of Twice are told apart from the description: 21 gives 42 and
      // "ab" gives "abab".
      Assert.That(Run(TestMethodInfo.Build(typeof(SiteFixture).GetMethod(nameof(SiteFixture.Twice), new[] {typeof(int)}), 21)), Is.EqualTo(42));
      Assert.That(Run(TestMethodInfo.Build(typeof(SiteFixture).GetMethod(nameof(SiteFixture.Twice), new[] {typeof(string)}), "ab")), Is.EqualTo("abab"));
      // SiteOf returns the container given to SetSite, which must be the server's own container.
      Assert.That(Run(TestMethodInfo.Build(typeof(SiteFixture).GetMethod(nameof(SiteFixture.SiteOf)))), Is.SameAs(ourContainer));
    }

    [Test]
    public void AFixtureIsReusedUntilAnotherFixtureEndsItsLifetime()
    {
      var cache = ServerObjectCache.GetInstance(ourContainer);
      var first = (SiteFixture) cache.InstantiateTypeOrGetCached(typeof(SiteFixture), null);
      Assert.That(cache.InstantiateTypeOrGetCached(typeof(SiteFixture), null), Is.SameAs(first));
      Assert.That(first.SiteLifetime.IsAlive);

      // Making a fixture of another type ends the first fixture's site lifetime, and the next
      // request for SiteFixture gets a new instance.
      cache.InstantiateTypeOrGetCached(typeof(OtherFixture), null);
      Assert.That(first.SiteLifetime.IsAlive, Is.False);
      Assert.That(cache.InstantiateTypeOrGetCached(typeof(SiteFixture), null), Is.Not.SameAs(first));
    }

    [Test]
    public void AMethodThatCannotBeBoundIsReported()
    {
      // The method recorded here is the int overload, but the argument is a double, and the
      // expected error reports 2 candidates.
      var overloaded = TestMethodInfo.Build(typeof(SiteFixture).GetMethod(nameof(SiteFixture.Twice), new[] {typeof(int)}), 1.5);
      Assert.That(() => overloaded.BuildMethodInfo(BaseDirectory), Throws.InvalidOperationException.With.Message.Contains("2 candidates"));
      // A base directory with no assemblies in it makes BuildType fail with FileNotFoundException.
      Assert.That(() => TestMethodInfo.Build(typeof(OtherFixture).GetMethod(nameof(OtherFixture.Nothing))).ClassInfo.BuildType(BaseDirectory / "nowhere"),
        Throws.InstanceOf<FileNotFoundException>());
    }

    [Test]
    public void ATaskResultCarriesTheResponseAndThrowsTheFailuresOrIgnores()
    {
      var result = new TaskResult();
      result.SetResponse(new[] {1, 2});
      Assert.That(OverTheWire(result).Response, Is.EqualTo(new[] {1, 2}));
      // With a response and no exception, this returns normally.
      result.ThrowIfUnsuccessful();

      var failures = new CompoundException();
      // 25 failures go in, but only 21 are kept: 20 failures and a last entry that reports the
      // total of 25. Failure 19 is the last one kept, and its text survives the round trip into
      // the thrown message.
      for (var i = 0; i < 25; i++)
        failures.Add(new Exception("failure " + i));
      result.SetException(failures);
      Assert.That(failures.Exceptions.Count, Is.EqualTo(21));
      Assert.That(failures.Exceptions.Last().Message, Does.Contain("Too many exceptions (25)"));
      Assert.That(() => OverTheWire(result).ThrowIfUnsuccessful(), Throws.InvalidOperationException.With.Message.Contains("failure 19"));

      var ignored = new CompoundException();
      // An IgnoreException nested as an inner exception still marks the result as ignored, and
      // ThrowIfUnsuccessful then throws an IgnoreException rather than a failure.
      ignored.Add(new Exception("outer", new IgnoreException("not here")));
      var ignoredResult = new TaskResult();
      ignoredResult.SetException(ignored);
      Assert.That(ignoredResult.HasIgnoreExceptions && !ignoredResult.HasRequireCaptureTracesExceptions);
      Assert.That(() => ignoredResult.ThrowIfUnsuccessful(), Throws.InstanceOf<IgnoreException>());
    }
  }

  /// <summary>
  /// Records the lifetime and container given to SetSite, so the tests can check which site the
  /// cache gave the fixture and when that lifetime ends.
  /// </summary>
  public class SiteFixture : ITestWithSite
  {
    private IComponentContainer mySite;

    public Lifetime SiteLifetime { get; private set; }

    public void SetSite(Lifetime lifetime, IComponentContainer site)
    {
      SiteLifetime = lifetime;
      mySite = site;
    }

    public int Twice(int value) => value * 2;

    public string Twice(string value) => value + value;

    public IComponentContainer SiteOf() => mySite;
  }

  [TestFixture]
  public class OtherFixture
  {
    public void Nothing()
    {
    }
  }
}
