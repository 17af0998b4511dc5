/*
 * Caches document checksums per algorithm id, so repeated requests for the same document and
 * algorithm id reuse a stored hash. A document's stored hashes are dropped whenever the change
 * manager reports a project-file document change for it. Callers must hold read access, and the
 * change handler and lookups share one lock on the outer map.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.Application.changes;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model
{
  public interface IDocumentChecksumsCache
  {
    byte[] GetOrCalculateChecksum(IDocument document, Guid algorithmId);
  }

  [SolutionComponent]
  internal class DocumentChecksumsCache : IDocumentChecksumsCache
  {
    private readonly IDocumentChecksumsCalculator myDocumentChecksumsCalculator;
    private readonly IShellLocks myShellLocks;
    /// <summary>
    /// The outer key is the document, and the inner map goes from algorithm id to hash bytes.
    /// </summary>
    private readonly WeakToStrongDictionary<IDocument, IDictionary<Guid, byte[]>> myCache;

    public DocumentChecksumsCache(
      Lifetime lifetime,
      IDocumentChecksumsCalculator documentChecksumsCalculator,
      ChangeManager changeManager, DocumentManager documentManager, IShellLocks shellLocks)
    {
      myDocumentChecksumsCalculator = documentChecksumsCalculator;
      myShellLocks = shellLocks;
      myCache = new WeakToStrongDictionary<IDocument, IDictionary<Guid, byte[]>>();

      changeManager.Changed2.Advise(
        lifetime, args =>
        {
          var c = args.ChangeMap.GetChange<ProjectFileDocumentChange>(documentManager.ChangeProvider);
          if(c is null)
            return;
          lock(myCache)
          {
            // Removes the hashes of every algorithm for the changed document at once, so the next
            // request recalculates them from the new text.
            myCache.Remove(c.Document);
          }
        });
    }

    public byte[] GetOrCalculateChecksum(IDocument document, Guid algorithmId)
    {
      myShellLocks.AssertReadAccessAllowed();

      lock(myCache)
      {
        IDictionary<Guid, byte[]> cache;
        // A document seen for the first time gets an empty inner map, stored before the hash is
        // looked up.
        if(!myCache.TryGetValue(document, out cache))
        {
          cache = new Dictionary<Guid, byte[]>();
          myCache[document] = cache;
        }
        return cache.GetOrCreateValue(algorithmId, myDocumentChecksumsCalculator.Checksum(document, algorithmId));
      }
    }
  }
}
