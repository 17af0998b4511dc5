/*
 * Checks that a document's checksum is the hash of its file's bytes, byte-order mark included, for
 * MD5, SHA1 and SHA256. It checks that an unknown algorithm id throws ApplicationException. It
 * also checks that the checksum cache gives a new value once the document's text has changed. Each
 * test gets a new change manager and document manager, and writes its file to the temp folder
 * under a random name.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;
using JetBrains.Lifetimes;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Tests
{
  [TestFixture]
  public class DocumentChecksumsTests
  {
    private ChangeManager myChangeManager;
    private DocumentManager myDocumentManager;

    [SetUp]
    public void SetUp()
    {
      myChangeManager = new ChangeManager();
      // The document manager reports through this change manager, which the cache is given too.
      myDocumentManager = new DocumentManager(myChangeManager);
    }

    private static string WriteFile(byte[] content)
    {
      var path = Path.Combine(Path.GetTempPath(), "checksums-" + Path.GetRandomFileName() + ".cs");
      File.WriteAllBytes(path, content);
      return path;
    }

    [Test]
    public void ChecksumOfDocumentIsThatOfItsFile()
    {
      // Longer than one read of the hash, with characters of two and three bytes in UTF-8.
      var text = string.Concat(Enumerable.Repeat("class Café { string s = \"€\"; }\r\n", 400));
      // The byte-order mark is part of the expected bytes, so the checksum must cover the file as
      // stored, not just its text.
      var bytes = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(text)).ToArray();
      var document = myDocumentManager.GetOrCreateDocument(FileSystemPath.Parse(WriteFile(bytes)));
      var calculator = new DocumentChecksumsCalculator();

      Assert.That(calculator.Checksum(document, KnownDocumentChecksumAlgorithmIds.MD5), Is.EqualTo(MD5.Create().ComputeHash(bytes)));
      Assert.That(calculator.Checksum(document, KnownDocumentChecksumAlgorithmIds.SHA1), Is.EqualTo(SHA1.Create().ComputeHash(bytes)));
      Assert.That(calculator.Checksum(document, KnownDocumentChecksumAlgorithmIds.SHA256), Is.EqualTo(SHA256.Create().ComputeHash(bytes)));
      // A random Guid matches no known algorithm id.
      Assert.Throws<ApplicationException>(() => calculator.Checksum(document, Guid.NewGuid()));
    }

    [Test]
    public void CacheForgetsChecksumOfEditedDocument()
    {
      var bytes = Encoding.UTF8.GetBytes("class A { }");
      var document = myDocumentManager.GetOrCreateDocument(FileSystemPath.Parse(WriteFile(bytes)));
      // Made as the component container makes the solution component.
      var cache = (IDocumentChecksumsCache) Activator.CreateInstance(typeof(IDocumentChecksumsCache).Assembly.GetType(typeof(IDocumentChecksumsCache).Namespace + ".DocumentChecksumsCache"),
        Lifetime.Eternal, new DocumentChecksumsCalculator(), myChangeManager, myDocumentManager, new ShellLocks());

      // The first call computes the hash and fills the cache.
      Assert.That(cache.GetOrCalculateChecksum(document, KnownDocumentChecksumAlgorithmIds.SHA256), Is.EqualTo(SHA256.Create().ComputeHash(bytes)));

      // After this edit, a cached hash of the old text would make the next assertion fail.
      document.SetText("class B { }");

      // The expected hash is that of the new text's UTF-8 bytes, with no byte-order mark.
      Assert.That(cache.GetOrCalculateChecksum(document, KnownDocumentChecksumAlgorithmIds.SHA256),
        Is.EqualTo(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("class B { }"))));
    }
  }
}
