/*
 * Tests the backend's project documents against the IDE's side of the protocol, on solutions
 * written to disk. Open writes a solution with one folder per project and opens it. It binds the
 * IDE's project system and solution explorer, turns on the backend's own sync from disk, and pumps
 * the dispatcher until every named project has loaded. Each test then binds the further IDE
 * interfaces it needs and takes the components under test from the solution's container. Some
 * components are asked for only so that they exist before the calls that need them. Calls from the
 * IDE go through proxies activated on the frontend end and are awaited by pumping the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Collections.Viewable;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Backend.IDE;
using JetBrains.Platform.VisualStudio.Protocol.Backend.IDE;
using JetBrains.DocumentManagers;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.DataContexts;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Resolver;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.FileTypes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Ide;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class ProjectDocumentsTests
  {
    /// <summary>
    /// A file of a project loaded from disk is renamed through the backend's project model editor: the default editor of
    /// files and folders makes the rename action, which asks the IDE's project system to rename the file and leaves the
    /// model to the IDE's change; the IDE's change of the project, applied, gives the file its new name.
    /// </summary>
    [Test]
    public void AFileRenamedThroughTheDefaultEditorIsRenamedByTheIde()
    {
      // The usings end in reverse order: the ends are disposed first, and then the lifetime that
      // the solution and the proxies live on.
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // Open also returns the project system bound on the IDE side, which notes each rename. The
        // project file is SDK style, so A.cs belongs to the project without being listed.
        var (backend, _, editor, ide) = Open(lifetime.Lifetime, ends, new[] {"App"}, ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"),
          ("App/A.cs", "class A {}"));
        var project = backend.Solution.Projects.Single();
        var file = (IProjectFile) project.GetSubItems().Single(item => item.Name == "A.cs");
        // The old location and the search descriptor are taken before the rename. The descriptor
        // is what the IDE's change names later.
        var oldLocation = file.Location;
        var descriptor = file.ToProjectModelElementSearchDescriptor();

        // The rename is sent to the IDE's project system, whose Rename here moves the file on disk
        // and notes the call.
        editor.Rename(file, "B.cs", false);

        // The expected text follows the format IdeProjectSystem.Rename writes: the old full path,
        // an arrow, then B.cs in the same folder.
        Assert.That(ide.Calls, Is.EqualTo(new[] {"Rename " + oldLocation.FullPath + " -> " + oldLocation.Directory.Combine("B.cs").FullPath}));
        Assert.That(File.Exists(oldLocation.Directory.Combine("B.cs").FullPath), Is.True);
        // The IDE reports its change back through the front-to-back interop: the old item's
        // descriptor with its new name, in a list of requests.
        var ideChange = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendInterop>(lifetime.Lifetime)
          .HandleRenameAsync(new List<RenameRequest> {new RenameRequest(descriptor, "B.cs")});
        JetDispatcher.Run(() => !ideChange.IsCompleted, ShellEnds.Timeout);
        Assert.That(ideChange.Result, Is.Empty);
        // EquivalentTo ignores order. The project's only item now carries the new name.
        Assert.That(project.GetSubItems().Select(item => item.Name), Is.EquivalentTo(new[] {"B.cs"}));
      }
    }

    /// <summary>The IDE asks whether its editor of a running document shows a project's file: the backend's document of
    /// the file does, and that of another file, with no path to fall back on, does not.</summary>
    [Test]
    public void TheIdeFindsWhetherItsEditorShowsAProjectFile()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (backend, components, _, _) = Open(lifetime.Lifetime, ends, new[] {"App"}, ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"),
          ("App/A.cs", "class A {}"), ("App/B.cs", "class B {}"));
        // This is asked for only so the container creates the interop that answers the IDE's
        // editor calls.
        components.GetComponents<VsEditorManagerFrontToBackInterop>();
        var files = backend.Solution.Projects.Single().GetSubItems().OfType<IProjectFile>().ToList();
        // A document of A.cs is made and locked as running under the name IDE. The returned id is
        // the one the IDE would hold for its editor.
        var document = components.GetComponents<DocumentManager>().Single().GetOrCreateDocument(files.Single(file => file.Name == "A.cs"));
        var id = components.GetComponents<IRunningDocuments>().Single().LockDocument(document, "IDE");
        var editor = ends.Frontend.ActivateBindProxy<IVsEditorManagerFrontToBackInterop>(lifetime.Lifetime);

        // Each call crosses the protocol with an empty path, and the dispatcher is pumped until
        // its task completes.
        bool Shows(string name)
        {
          var shows = editor.TextControlMatchesProjectFileAsync(id, files.Single(file => file.Name == name).ToProjectFileSearchDescriptor(), VirtualFileSystemPath.Empty);
          JetDispatcher.Run(() => !shows.IsCompleted, ShellEnds.Timeout);
          return shows.Result;
        }

        // A.cs is the locked document's file and B.cs is not, so the answers are true and then
        // false.
        Assert.That(new[] {Shows("A.cs"), Shows("B.cs")}, Is.EqualTo(new[] {true, false}));
      }
    }

    /// <summary>A file open in an editor when a transaction starts is the IDE's to save: kept out of that transaction's
    /// save, and saved by the next one, once no editor shows it.</summary>
    [Test]
    public void AFileOpenInAnEditorIsKeptOutOfThatTransactionsSaveOnly()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (backend, components, _, _) = Open(lifetime.Lifetime, ends, new[] {"App"}, ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"),
          ("App/A.cs", "class A {}"));
        // The IDE's document operations note each save they are asked for.
        var ide = new IdeDocumentOperations();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        // The text control manager and the solution's lifetimes are registered in the solution's
        // container for the components asked for next.
        var textControls = new TextControlManager(new RunningTextControls());
        components.Register(textControls).Register(new SolutionLifetimes(lifetime.Lifetime));
        // The transaction helper and the two interops are asked for so that they exist before the
        // IDE's calls below.
        components.GetComponents<VsSolutionDocumentTransactionHelper>().Single();
        components.GetComponents<IVisualStudioToBackendInteropDocuments>();
        components.GetComponents<IVsDocumentWhidbeyFrontToBack>();
        var manager = components.GetComponents<VsSolutionDocumentTransactionManager>().Single();
        var file = (IProjectFile) backend.Solution.Projects.Single().GetSubItems().Single(item => item.Name == "A.cs");
        // The IDE opens A.cs for its editor and gets back a running document id.
        var opened = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendInteropDocuments>(lifetime.Lifetime)
          .GetOrCreateDocumentIdAsync((IProjectFileSearchDescriptor) file.ToProjectModelElementSearchDescriptor(), "Editor");
        JetDispatcher.Run(() => !opened.IsCompleted, ShellEnds.Timeout);
        // With the IDE's text buffer attached, saves of this document go to the IDE's operations,
        // which note them in Saved.
        ends.Frontend.ActivateBindProxy<IVsDocumentWhidbeyFrontToBack>(lifetime.Lifetime).RegisterAttachToVsTextBuffer(opened.Result, false);
        var document = components.GetComponents<IRunningDocuments>().Single().TryFindRunningDocument(opened.Result);
        // The editor's lifetime is nested, so terminating it closes only the text control and
        // leaves the solution open.
        var editor = lifetime.Lifetime.CreateNested();
        textControls.CreateTextControl<ITextControl>(new CreateParams(editor.Lifetime, document, null));

        // In the first transaction the text control is still live, so its commit leaves the save
        // alone.
        manager.StartTransaction("Edit");
        manager.CommitTransaction(new[] {document});
        Assert.That(ide.Saved, Is.Empty);

        // Closing the editor removes the text control. The next commit then saves the document
        // through the IDE, once.
        editor.Terminate();
        manager.StartTransaction("Edit");
        manager.CommitTransaction(new[] {document});
        Assert.That(ide.Saved, Is.EqualTo(new[] {opened.Result}));
      }
    }

    /// <summary>The IDE tells, in a text control's transport, the type of the editor it shows a project's file in: a file
    /// whose extension has no type of its own takes that of the editor's files (the XML editor's).</summary>
    [Test]
    public void TheEditorsTypeThatTheIdeTellsTypesTheFilesExtension()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // This project file is not SDK style, so Data.foo is listed as a None item to make it part
        // of the project.
        var (backend, components, _, _) = Open(lifetime.Lifetime, ends, new[] {"App"},
          ("App/App.csproj", "<Project><ItemGroup><None Include=\"Data.foo\" /></ItemGroup></Project>"), ("App/Data.foo", "<data />"));
        // The same manager is handed to the monitor below and then makes the file's text control.
        var textControls = new TextControlManager(new RunningTextControls());
        // The solution's component that the backend's container calls once: the static method marked as one.
        typeof(ProjectTypeMapperFromEditor).Assembly.GetType("JetBrains.Platform.VisualStudio.Backend.IDE.VsProjectFileExtensionMappingIdeBackend", true)
          .GetMethod("MonitorEditorTypeGuids").Invoke(null, new object[]
          {
            lifetime.Lifetime, components.GetComponents<ProjectTypeMapperFromEditor>().Single(), textControls,
            components.GetComponents<DocumentManager>().Single(), components.GetComponents<JetBrains.Application.Threading.IShellLocks>().First()
          });
        var file = backend.Solution.Projects.Single().GetSubItems().OfType<IProjectFile>().Single(item => item.Name == "Data.foo");
        var document = components.GetComponents<DocumentManager>().Single().GetOrCreateDocument(file);
        var textControl = textControls.CreateTextControl<ITextControl>(new CreateParams(lifetime.Lifetime, document, null));
        // Before the IDE says anything, the extension .foo maps to no file type.
        var mapping = components.GetComponents<VsProjectFileExtensionMapping>().Single();
        Assert.That(mapping.GetFileTypes(".foo"), Is.Empty);

        // The IDE's side writes its editor's type GUID into the transport's property bag. The
        // mapping changes later, so the dispatcher is pumped until .foo has a type.
        textControl.Transport.PropertyBag.GetOrCreateProperty(VsProjectFileExtensionMappingTransport.BwdVsEditorTypeGuid).Value =
          new Guid("{32CC8DFA-2D70-49b2-94CD-22D57349B778}");
        JetDispatcher.Run(() => !mapping.GetFileTypes(".foo").Any(), ShellEnds.Timeout);

        // The mapping gives exactly one type for .foo.
        Assert.That(mapping.GetFileTypes(".foo"), Is.EqualTo(new[] {XmlProjectFileType.Instance}));
      }
    }

    /// <summary>A read-only project file to make writable is handed to the IDE, which makes it writable (its source
    /// control would check it out); a file that is writable already asks nothing of the IDE.</summary>
    [Test]
    public void AReadOnlyFileIsMadeWritableByTheIde()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (backend, components, _, _) = Open(lifetime.Lifetime, ends, new[] {"App"},
          ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/A.cs", "class A {}"), ("App/B.cs", "class B {}"));
        // The IDE's side clears read-only flags and notes the paths it was given.
        var ide = new IdeEnsureWritable();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        IEnsureWritableHandler handler = components.GetComponents<VsEnsureWritableHandler>().Single();
        var files = backend.Solution.Projects.Single().GetSubItems().OfType<IProjectFile>().ToList();
        var readOnly = files.Single(file => file.Name == "A.cs");
        // Only A.cs is made read-only, and B.cs stays writable.
        File.SetAttributes(readOnly.Location.FullPath, FileAttributes.ReadOnly);

        // The first cookie's SUCCESS comes from the IDE's answer. The second, for the writable
        // B.cs, gives NOP.
        using (var cookie = handler.CreateCollection().AddFiles(readOnly).CreateCookie())
          Assert.That(cookie.EnsureWritableResult, Is.EqualTo(EnsureWritableResult.SUCCESS));
        using (var cookie = handler.CreateCollection().AddFiles(files.Single(file => file.Name == "B.cs")).CreateCookie())
          Assert.That(cookie.EnsureWritableResult, Is.EqualTo(EnsureWritableResult.NOP));

        // Only one path was noted, so the writable file never reached the IDE.
        Assert.That(ide.Paths, Is.EqualTo(new[] {readOnly.Location.FullPath}));
        // The IDE's handler cleared the flag, so the file on disk is writable again.
        Assert.That(new FileInfo(readOnly.Location.FullPath).IsReadOnly, Is.False);
      }
    }

    /// <summary>A read-only file made writable is opened in an editor where the documents' settings ask for it, and only
    /// where the IDE's hierarchy holds it.</summary>
    [Test]
    public void AFileMadeWritableIsOpenedInAnEditorWhereTheIdeHoldsIt()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (backend, components, _, _) = Open(lifetime.Lifetime, ends, new[] {"App"},
          ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/A.cs", "class A {}"), ("App/B.cs", "class B {}"));
        // The IDE makes both files writable. The hierarchy below decides which of them it holds.
        ends.Frontend.InitBind(new IdeEnsureWritable(), ends.Lifetime);
        var hierarchy = new IdeHierarchy();
        ends.Frontend.InitBind(hierarchy, ends.Lifetime);
        // The backend reaches the IDE's hierarchy through this proxy, injected into the solution's
        // container.
        PublishComponent.InjectProxyToContainer<IProjectModelSynchronizerBackToFrontInterop>(ends.Lifetime, ends.Backend, components);
        var editors = new Editors();
        // Editors notes each opened file. Branding is registered for the window branding and frame
        // focus interfaces it implements.
        components.Register(editors).Register(new Branding());
        // This turns on opening a document after it is modified, in the solution's settings store.
        new DocumentSettings().SetOpenDocumentAfterModification(backend.Solution.GetSettingsStore(), true);
        // This is asked for so the sync from making files writable to the editors exists before
        // the cookie is made.
        components.GetComponents<VsEnsureWritableToEditorSync>().Single();
        IEnsureWritableHandler handler = components.GetComponents<VsEnsureWritableHandler>().Single();
        var files = backend.Solution.Projects.Single().GetSubItems().OfType<IProjectFile>().ToList();
        var a = files.Single(file => file.Name == "A.cs");
        var b = files.Single(file => file.Name == "B.cs");
        File.SetAttributes(a.Location.FullPath, FileAttributes.ReadOnly);
        File.SetAttributes(b.Location.FullPath, FileAttributes.ReadOnly);
        // B.cs is the item the IDE's hierarchy lacks.
        hierarchy.Missing = b.Location.FullPath;

        // Both files go in one cookie. The opened list is checked while the cookie is still open,
        // and only A.cs, which the hierarchy holds, is expected.
        using (handler.CreateCollection().AddFiles(a, b).CreateCookie())
          Assert.That(editors.Opened, Is.EqualTo(new[] {a}));
      }
    }

    /// <summary>The IDE's hierarchy: it holds each item but the one at the path missing.</summary>
    private sealed class IdeHierarchy : RdExtReflectionBindableBase, IProjectModelSynchronizerBackToFrontInterop
    {
      /// <summary>
      /// This is the full path of the one file the hierarchy treats as absent. While it is null,
      /// every item is present.
      /// </summary>
      public string Missing;

      /// <summary>
      /// This returns true for anything but a project file at Missing, so folders and projects are
      /// always held.
      /// </summary>
      public bool TryFindHierarchyItemByProjectItem(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor, bool forceBackgroundLoad) =>
        !(projectModelElementSearchDescriptor is IProjectFileSearchDescriptor file && file.Location.FullPath == Missing);

      public bool IsSharedItem(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor, bool forceBackgroundLoad = false) => false;
    }

    /// <summary>The editors of the host: each file opened is noted.</summary>
    private sealed class Editors : JetBrains.IDE.IEditorManager
    {
      /// <summary>
      /// The files, in the order OpenProjectFileAsync was called for them.
      /// </summary>
      public readonly List<IProjectFile> Opened = new List<IProjectFile>();

      /// <summary>
      /// Only OpenProjectFileAsync records anything. CloseTextControl and OpenFileAsync throw.
      /// </summary>
      public void CloseTextControl(ITextControl textControl, JetBrains.IDE.CloseTextControlSaveOptions mode) => throw new NotSupportedException();

      public bool IsOpenedInTextControl(IProjectFile file) => false;

      public System.Threading.Tasks.Task<ITextControl> OpenFileAsync(FileSystemPath fileName, JetBrains.IDE.OpenFileOptions options) => throw new NotSupportedException();

      public System.Threading.Tasks.Task<ITextControl> OpenProjectFileAsync(IProjectFile projectFile, JetBrains.IDE.OpenFileOptions options)
      {
        Opened.Add(projectFile);
        // No text control is made, and the caller gets null.
        return System.Threading.Tasks.Task.FromResult<ITextControl>(null);
      }

      public ITextControl TryGetTextControl(IProjectFile file) => null;
    }

    /// <summary>The host's branding of its windows and its frames.</summary>
    private sealed class Branding : JetBrains.Application.BuildScript.Application.IWindowBranding, JetBrains.MelbeTra.Feature.Services.BrowserCommon.IFrameFocusHelper
    {
      /// <summary>
      /// This is fixed text, and MakeWindowCaption returns its caption unchanged.
      /// </summary>
      public string ProductDisplayName => "The product";

      public string MakeWindowCaption(string text) => text;

      public JetBrains.DataFlow.IProperty<System.Drawing.Icon> WindowIcon { get; } = new JetBrains.DataFlow.Property<System.Drawing.Icon>("WindowIcon");
    }

    /// <summary>The IDE's handler of making files writable: it clears their read-only flag and notes their paths.</summary>
    private sealed class IdeEnsureWritable : RdExtReflectionBindableBase, IVsEnsureWritableHandlerBackToFrontInterop
    {
      public readonly List<string> Paths = new List<string>();

      /// <summary>
      /// Every path in the request is noted and reset to Normal attributes, which clears read-only.
      /// The whole request then succeeds with an empty message.
      /// </summary>
      public MakingWritableInteropResult TryMakeWritable(MakingWritableInteropArgs args)
      {
        foreach (var path in args.AllPathsToMakeWritable)
        {
          Paths.Add(path.FullPath);
          File.SetAttributes(path.FullPath, FileAttributes.Normal);
        }
        return new MakingWritableInteropResult(EnsureWritableResult.SUCCESS, string.Empty);
      }

      /// <summary>
      /// This throws if it is asked.
      /// </summary>
      public EnsureWritableHandler.QueryIsWritableResult QueryIsWritable(FileSystemPath projectFileLocation, RunningDocumentId documentId) =>
        throw new NotSupportedException();
    }

    /// <summary>A project's reference to another project, removed through the editor, leaves the model and the IDE's
    /// project.</summary>
    [Test]
    public void AReferenceRemovedThroughTheEditorLeavesTheIdesProject()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // App references Lib through a path relative to App's own folder.
        var (backend, _, editor, ide) = Open(lifetime.Lifetime, ends, new[] {"App", "Lib"},
          ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"><ItemGroup><ProjectReference Include=\"..\\Lib\\Lib.csproj\" /></ItemGroup></Project>"),
          ("Lib/Lib.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"));
        var project = backend.Solution.Projects.Single(candidate => candidate.Name == "App");
        // The reference to Lib may show up only after the projects load, so the dispatcher runs
        // until it is found.
        JetDispatcher.Run(() => project.TryFindModuleReference("Lib") == null, ShellEnds.Timeout);
        var reference = project.TryFindModuleReference("Lib");

        // The removal is sent to the IDE's project system, which notes it. The model has lost the
        // reference by the next line.
        editor.RemoveReference(reference);

        Assert.That(project.TryFindModuleReference("Lib"), Is.Null);
        // The note holds the reference's name and its owner's GUID, in the format RemoveReference
        // on the IDE side writes.
        Assert.That(ide.Calls, Is.EqualTo(new[] {"RemoveReference Lib of " + project.Guid}));
      }
    }

    /// <summary>A NuGet package removed through the editor leaves the project file's package references, and the
    /// package resolver is told.</summary>
    [Test]
    public void APackageRemovedThroughTheEditorLeavesTheProjectFile()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // There are two packages, so the check can see that only the removed one leaves the file.
        var (backend, components, editor, _) = Open(lifetime.Lifetime, ends, new[] {"App"}, ("App/App.csproj",
          "<Project Sdk=\"Microsoft.NET.Sdk\"><ItemGroup><PackageReference Include=\"Newtonsoft.Json\" Version=\"13.0.1\" /><PackageReference Include=\"NUnit\" Version=\"3.14.0\" /></ItemGroup></Project>"));
        var project = backend.Solution.Projects.Single();
        var removed = new List<IProjectToPackageReferenceSearchDescriptor>();
        // Each removal event of the resolver is collected for the lifetime of the test.
        components.GetComponents<NugetPackageResolver>().Single().OnPackageRemoved.Advise(lifetime.Lifetime, removed.Add);
        // The descriptor names the project and the package id, and an equal one is expected in the
        // event.
        var package = new ProjectToPackageReferenceSearchDescriptor(project.ToProjectSearchDescriptor(), new NugetId("Newtonsoft.Json"));

        // This removes the package from the project file and raises the resolver's event.
        editor.RemoveNugetPackage(package);

        Assert.That(removed, Is.EqualTo(new[] {package}));
        // The file is read from disk, so the removal must have been written there, not only made
        // in the model.
        var text = File.ReadAllText(project.ProjectFileLocation.FullPath);
        Assert.That(text, Does.Not.Contain("Newtonsoft.Json"));
        Assert.That(text, Does.Contain("NUnit"));
      }
    }

    /// <summary>
    /// The IDE opens a project file in its editor: the backend's document of the file, running under the IDE's id, holds
    /// its text; once the IDE's text buffer is attached, the backend's save of it goes to the IDE's editor, and the IDE's
    /// save of the file is told to the backend's document operations.
    /// </summary>
    [Test]
    public void TheIdeOpensAProjectFilesDocumentAndSavesIt()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (backend, components, _, _) = Open(lifetime.Lifetime, ends, new[] {"App"}, ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"),
          ("App/A.cs", "class A {}"));
        // The IDE's document operations note each save the backend sends them.
        var ide = new IdeDocumentOperations();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        // Both interops are asked for so they exist before the IDE calls them.
        components.GetComponents<IVisualStudioToBackendInteropDocuments>();
        components.GetComponents<IVsDocumentOperationsWhidbeyFrontToBackInterop>();
        var operations = components.GetComponents<VsDocumentOperationsWhidbey>().Single();
        var saved = new List<IDocument>();
        // This collects the documents the backend's operations report as saved.
        operations.AfterDocumentSaved.Advise(lifetime.Lifetime, args => saved.Add(args.Document));
        var file = (IProjectFile) backend.Solution.Projects.Single().GetSubItems().Single(item => item.Name == "A.cs");
        var descriptor = (IProjectFileSearchDescriptor) file.ToProjectModelElementSearchDescriptor();

        // The IDE opens A.cs for its editor and gets back the running id of the backend's
        // document.
        var opened = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendInteropDocuments>(lifetime.Lifetime).GetOrCreateDocumentIdAsync(descriptor, "Editor");
        JetDispatcher.Run(() => !opened.IsCompleted, ShellEnds.Timeout);
        // The running document is a VsDocumentWhidbey and already holds the file's text from disk.
        var document = (VsDocumentWhidbey) components.GetComponents<IRunningDocuments>().Single().TryFindRunningDocument(opened.Result);
        Assert.That(document.GetText(), Is.EqualTo("class A {}"));
        // This is created before the attach call it handles.
        components.GetComponents<IVsDocumentWhidbeyFrontToBack>();
        ends.Frontend.ActivateBindProxy<IVsDocumentWhidbeyFrontToBack>(lifetime.Lifetime).RegisterAttachToVsTextBuffer(opened.Result, false);

        // With the buffer attached, this save is sent to the IDE's operations, which note the id.
        operations.SaveDocument(document);
        Assert.That(ide.Saved, Is.EqualTo(new[] {opened.Result}));

        // The IDE tells the backend that it saved the file, which raises AfterDocumentSaved with
        // the same running document.
        var told = ends.Frontend.ActivateBindProxy<IVsDocumentOperationsWhidbeyFrontToBackInterop>(lifetime.Lifetime).OnProjectFileSavedAsync(descriptor);
        JetDispatcher.Run(() => !told.IsCompleted, ShellEnds.Timeout);
        Assert.That(saved, Is.EqualTo(new[] {document}));
      }
    }

    /// <summary>
    /// Once the solution is loaded, the data context of the actions holds the solution and the project model elements that
    /// the IDE's selection names.
    /// </summary>
    [Test]
    public void TheIdesSelectionIsInTheActionsDataContext()
    {
      // The solution is written here rather than by Open, so that BackendSolution.Open can also be
      // given the project model data rules' type.
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", Guid.NewGuid()))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/A.cs", "class A {}"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile, typeof(ProjectModelDataRulesSolution));
        var ide = new IdeSelection();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        var components = backend.SolutionComponents;
        // This makes the backend sync from disk by itself rather than by default through Visual
        // Studio, as Open does.
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        // The dispatcher runs until the one project has loaded.
        JetDispatcher.Run(() => backend.Solution.Projects.Count == 0, ShellEnds.Timeout);
        var file = backend.Solution.Projects.Single().GetSubItems().Single(item => item.Name == "A.cs");
        // An empty context of the action manager still gets values from the registered data rules.
        var context = components.GetComponents<IActionManager>().Single().DataContexts.Empty;
        Assert.That(context.GetData(ProjectModelDataConstants.SOLUTION), Is.SameAs(backend.Solution));
        // Nothing is selected in the IDE yet.
        Assert.That(context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS), Is.Null);

        // The IDE selects A.cs. The value crosses the protocol, so the test waits for it.
        ide.SelectedProjectModelElements.Value = new[] {file.ToProjectModelElementSearchDescriptor()};
        ShellEnds.WaitFor(() => context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS) != null, "the IDE's selection did not reach the backend");
        // The descriptor comes back as the model's own file.
        Assert.That(context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS), Is.EqualTo(new[] {file}));
      }
    }

    /// <summary>The backend's solution of the projects (each in its folder), read from disk, with the solution's container
    /// and the editor of its project model as it makes them, and the IDE's project system.</summary>
    private static (BackendSolution Backend, ComponentContainer Components, VsProjectModelEditor Editor, IdeProjectSystem Ide) Open(Lifetime lifetime,
      ShellEnds ends, string[] projects, params (string Path, string Text)[] files)
    {
      // Each name gives a project entry in a folder of that name, with a fresh GUID. For example,
      // App gives App\App.csproj.
      var solution = BackendSolution.SolutionText(projects.Select(name => (name, name + @"\" + name + ".csproj", Guid.NewGuid())).ToArray());
      // The solution file is written together with the given files, and the path of the solution
      // file is returned.
      var solutionFile = BackendSolution.WriteFiles(new[] {("App.sln", solution)}.Concat(files).ToArray());
      var backend = BackendSolution.Open(lifetime, ends, solutionFile);
      var ide = new IdeProjectSystem();
      ends.Frontend.InitBind(ide, ends.Lifetime);
      ends.Frontend.InitBind(new IdeSolutionExplorer(), ends.Lifetime);
      ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime).ProjectSynchronizationSettings.Value =
        new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
      // This pumps until as many projects have loaded as were named, for example two for App and
      // Lib.
      JetDispatcher.Run(() => backend.Solution.Projects.Count < projects.Length, ShellEnds.Timeout);
      var components = backend.SolutionComponents;
      // The solution's container holds exactly one project model editor.
      return (backend, components, components.GetComponents<VsProjectModelEditor>().Single(), ide);
    }

    /// <summary>The IDE's project system: it renames a file on the disk, and notes each rename and reference removed.</summary>
    private sealed class IdeProjectSystem : RdExtReflectionBindableBase, IVsProjectModelEditorInterop
    {
      /// <summary>
      /// Each rename and each reference removal, in call order, as the text the tests compare.
      /// </summary>
      public readonly List<string> Calls = new List<string>();

      public string Rename(IProjectSearchDescriptor projectSearchDescriptor, IProjectModelElementSearchDescriptor projectItem, VirtualFileSystemPath location,
        VirtualFileSystemPath oldLocation, string newName)
      {
        // The file is moved first, so it is at the new location on disk when the call returns.
        // File.Move throws if the target already exists.
        File.Move(oldLocation.FullPath, location.FullPath);
        Calls.Add("Rename " + oldLocation.FullPath + " -> " + location.FullPath);
        // The new full path goes back to the backend as the result.
        return location.FullPath;
      }

      /// <summary>
      /// The remaining members throw NotSupportedException, apart from RemoveReference, which notes
      /// the call, and GetPropertiesEditor, which returns null.
      /// </summary>
      public void CommitAddFile(IProjectFileSearchDescriptor addedFileDescriptor, IProjectFolderSearchDescriptor parentFolderDescriptor,
        FileCreationParameters parameters, BuildAction expectedBuildAction) => throw new NotSupportedException();

      public void CommitAddFolder(IProjectFolderSearchDescriptor parentFolderDescriptor, IProjectFolderSearchDescriptor folderDescriptor, bool isWinJsProjectKind,
        string folderName) => throw new NotSupportedException();

      public void CommitDeleteElement(VirtualFileSystemPath location, IEnumerable<IProjectSearchDescriptor> projects) => throw new NotSupportedException();

      public void SetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor, BuildAction buildAction) => throw new NotSupportedException();

      public void SetCustomTool(IProjectFileSearchDescriptor projectFileDescriptor, string customTool, string customToolNamespace) =>
        throw new NotSupportedException();

      public void AddProjectReference(IProjectToProjectReferenceSearchDescriptor referencesDescriptor) => throw new NotSupportedException();

      public void AddAssemblyReference(IProjectToModuleReferenceSearchDescriptor referenceDescriptor, VirtualFileSystemPath assemblyPath) =>
        throw new NotSupportedException();

      /// <summary>
      /// For example, this writes RemoveReference Lib of followed by the owner project's GUID.
      /// </summary>
      public void RemoveReference(IProjectToModuleReferenceSearchDescriptor referenceDescriptor) =>
        Calls.Add("RemoveReference " + referenceDescriptor.Reference + " of " + referenceDescriptor.OwnerProject.ProjectGuid);

      public IMsBuildPropertiesEditor GetPropertiesEditor(Lifetime lifetime, IProjectSearchDescriptor projectDescriptor, string configurationName) => null;

      public void DragAndDrop(IProjectFileOrFolderSearchDescriptor item, IProjectFolderSearchDescriptor targetFolder, uint keyModifier) =>
        throw new NotSupportedException();

      public string AddProjectFromExistingFile(VirtualFileSystemPath projectFilePath, IProjectSearchDescriptor parentProjectSearchDescriptor) =>
        throw new NotSupportedException();
    }

    /// <summary>The IDE's operations of documents: its editors save what they hold open, and note it.</summary>
    private sealed class IdeDocumentOperations : RdExtReflectionBindableBase, IVsDocumentOperationsWhidbeyBackToFrontInterop
    {
      /// <summary>
      /// The ids, in the order the backend asked to save them.
      /// </summary>
      public readonly List<RunningDocumentId> Saved = new List<RunningDocumentId>();

      public bool TrySaveDocument(RunningDocumentId documentId)
      {
        Saved.Add(documentId);
        // Every save succeeds.
        return true;
      }

      /// <summary>
      /// Every document counts as open in the IDE.
      /// </summary>
      public bool IsDocumentOpened(RunningDocumentId documentId) => true;
    }

    /// <summary>The IDE's selection in its hierarchy of the solution.</summary>
    private sealed class IdeSelection : RdExtReflectionBindableBase, ISelectedHierarchyInterop
    {
      /// <summary>
      /// This has no initializer, and it is used only after InitBind.
      /// </summary>
      public IViewableProperty<IProjectModelElementSearchDescriptor[]> SelectedProjectModelElements { get; }

      public RdProperty<IReferencesFolderDescriptor> SelectedReferencesFolder { get; }
    }

    /// <summary>The IDE's solution explorer, which the rename leaves alone.</summary>
    private sealed class IdeSolutionExplorer : RdExtReflectionBindableBase, ISolutionExplorerInterop
    {
      /// <summary>
      /// Nothing is shown or collapsed: both members report false.
      /// </summary>
      public bool ShowInSolutionExplorer(IProjectModelElementSearchDescriptor projectItem, bool activate = false) => false;

      public bool CollapseInSolutionExplorer(IEnumerable<CollapseRequest> collapseRequests) => false;
    }
  }
}
