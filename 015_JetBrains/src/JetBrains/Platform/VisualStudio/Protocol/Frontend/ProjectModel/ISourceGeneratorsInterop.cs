/*
 * Exposes source-generator state as observables: a readiness flag, the directory that holds
 * generated files, the generated sources for each Roslyn project, and a map from document Guid to
 * file-system path.
 */
using System;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.SourceGenerator;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface ISourceGeneratorsInterop
  {
    IViewableProperty<bool> ReadyStatus { get; }

    IViewableProperty<VirtualFileSystemPath> GeneratedFilesDirectory { get; }

    RdMap<RoslynProjectId, SourceGeneratorProjectData> GeneratedSources { get; }

    /// <summary>
    /// Keyed by Guid, so resolving a generated document to disk needs its Guid rather than a Roslyn
    /// project id.
    /// </summary>
    RdMap<Guid, VirtualFileSystemPath> DocumentIdToFileSystemPath { get; }
  }
}
