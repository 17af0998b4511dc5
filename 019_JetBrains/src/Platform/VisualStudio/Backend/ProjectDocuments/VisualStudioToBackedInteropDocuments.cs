/*
 * Links a running editor document to shared-project handling: a document id is resolved to a
 * registered backend document, then to its project file through the document-to-project-file
 * mapping. Both public methods do this lookup under a read lock and give up quietly when either
 * step finds nothing. One method lists the shared project files of that file as search
 * descriptors. The other sets which project the file is viewed in, as stored in the shared project
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Interop;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.model2.Interfaces;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectDocuments;

namespace Platform.VisualStudio.Backend.ProjectDocuments {
	[SolutionComponent]
	internal class VisualStudioToBackedInteropDocuments : IVisualStudioToBackedInteropDocuments {
		private readonly IShellLocks myLocks;
		private readonly IBackendDocumentRegistry myBackendDocumentRegistry;
		private readonly DocumentToProjectFileMappingStorage myDocumentToProjectFileMappingStorage;
		private readonly IBackendProjectModelLocator myProjectModelLocator;
		private readonly SharedProjectContext mySharedProjectContext;

		public VisualStudioToBackedInteropDocuments(IShellLocks locks,
			IBackendDocumentRegistry backendDocumentRegistry, DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
			IBackendProjectModelLocator projectModelLocator, SharedProjectContext sharedProjectContext) {
			myLocks = locks;
			myBackendDocumentRegistry = backendDocumentRegistry;
			myDocumentToProjectFileMappingStorage = documentToProjectFileMappingStorage;
			myProjectModelLocator = projectModelLocator;
			mySharedProjectContext = sharedProjectContext;
		}

		/// <summary>
		/// Returns an empty list when the document isn't registered or has no mapped project file;
		/// otherwise one search descriptor per shared project file, copied into a new list while
		/// the read lock is still held.
		/// </summary>
		public IList<IProjectFileSearchDescriptor> GetSharedProjectFileSearchDescriptors(RunningDocumentId documentId) {
			using (myLocks.UsingReadLock()) {
				var document = myBackendDocumentRegistry.TryGetRunningDocument(documentId);
				if (document == null) return EmptyList<IProjectFileSearchDescriptor>.Instance;
				var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
				if (projectFile == null) return EmptyList<IProjectFileSearchDescriptor>.Instance;
				return projectFile.GetSharedProjectFiles().Select(file => file.ToProjectFileSearchDescriptor()).ToList();
			}
		}

		/// <summary>
		/// Does nothing when the document, its project file or the named project can't be found.
		/// </summary>
		public void SetSharedProjectContext(RunningDocumentId documentId, IProjectSearchDescriptor projectSearchDescriptor) {
			using (myLocks.UsingReadLock()) {
				var document = myBackendDocumentRegistry.TryGetRunningDocument(documentId);
				if (document == null) return;
				var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
				if (projectFile == null) return;
				// The descriptor is resolved to a live project before it is stored, so an unknown
				// or stale descriptor leaves the current context unchanged.
				var project = myProjectModelLocator.TryFindProject(projectSearchDescriptor);
				if (project != null)
					mySharedProjectContext.SetProjectContext(projectFile, project);
			}
		}
	}
}
