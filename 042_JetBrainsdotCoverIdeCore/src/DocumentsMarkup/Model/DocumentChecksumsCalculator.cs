/*
 * Hashes a document's text as encoded bytes with MD5, SHA-1 or SHA-256, chosen by a known
 * algorithm id. The document overload wraps the buffer in an encoding stream and passes it to the
 * stream overload, which picks the hash.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using JetBrains.DocumentModel;
using JetBrains.Text;
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model
{
  public interface IDocumentChecksumsCalculator
  {
    byte[] Checksum(IDocument document, Guid algorithmId);

    byte[] Checksum(Stream encodedDocumentStream, Guid algorithmId);
  }

  [SolutionComponent]
  public class DocumentChecksumsCalculator : IDocumentChecksumsCalculator
  {
    public byte[] Checksum(IDocument document, Guid algorithmId)
    {
      // A document without an encoding falls back to the system default encoding, so the preamble
      // and byte form follow that encoding.
      var encodedBufferStream = new EncodedBufferStream(GetDocumentBufferForChecksumCalculation(document),
        document.Encoding ?? System.Text.Encoding.Default);
      return Checksum(encodedBufferStream, algorithmId);
    }

    public byte[] Checksum(Stream encodedDocumentStream, Guid algorithmId)
    {
      // A seekable stream is rewound so the hash covers its whole content rather than just what
      // follows the current position. The encoded buffer stream cannot seek and is read from where
      // it stands.
      if (encodedDocumentStream.CanSeek)
        encodedDocumentStream.Seek(0, SeekOrigin.Begin);
      if(algorithmId == KnownDocumentChecksumAlgorithmIds.MD5)
        return MD5(encodedDocumentStream);
      if(algorithmId == KnownDocumentChecksumAlgorithmIds.SHA1)
        return SHA1(encodedDocumentStream);
      if(algorithmId == KnownDocumentChecksumAlgorithmIds.SHA256)
        return SHA256(encodedDocumentStream);
      // An id other than the three known ones is an error, not a fallback.
      throw new ApplicationException("Unknown document checksum algorithm Id: {0}".FormatWith(algorithmId));
    }

    private static byte[] MD5(Stream documentStream)
    {
      using(var md5CryptoServiceProvider = new MD5CryptoServiceProvider())
        return md5CryptoServiceProvider.ComputeHash(documentStream);
    }

    private static byte[] SHA1(Stream documentStream)
    {
      using(var sha1CryptoServiceProvider = new SHA1CryptoServiceProvider())
        return sha1CryptoServiceProvider.ComputeHash(documentStream);
    }

    private static byte[] SHA256(Stream documentStream)
    {
      using(var sha256CryptoServiceProvider = new SHA256CryptoServiceProvider())
        return sha256CryptoServiceProvider.ComputeHash(documentStream);
    }

    /// <summary>
    /// Subclasses can override this to hash a different buffer than the document's own text.
    /// </summary>
    protected virtual IBuffer GetDocumentBufferForChecksumCalculation(IDocument document)
    {
      return document.Buffer;
    }
  }
}
