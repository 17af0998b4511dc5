/*
 * Adapts an IMsBuildPropertiesEditor into an EditMsBuildPropertiesAction by forwarding each call
 * to it. Reads pass straight through, while a successful property set or removal also asks the
 * backend to update the single project named by the stored descriptor. The underlying editor's
 * boolean result is returned unchanged in every case.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  public class VsMsBuildPropertiesEditorWithBackendInterop : EditMsBuildPropertiesAction
  {
    private readonly IMsBuildPropertiesEditor myPropertiesEditor;
    private readonly IProjectSearchDescriptor myProjectDescriptor;
    private readonly IVisualStudioToBackendInterop myBackendInterop;

    public VsMsBuildPropertiesEditorWithBackendInterop([NotNull] IMsBuildPropertiesEditor propertiesEditor, IProjectSearchDescriptor projectDescriptor,
      IVisualStudioToBackendInterop backendInterop)
    {
      myPropertiesEditor = propertiesEditor;
      myProjectDescriptor = projectDescriptor;
      myBackendInterop = backendInterop;
    }

    public override string TryGetValue(string propertyName)
    {
      // Reading a property never triggers a backend update.
      return myPropertiesEditor.TryGetValue(propertyName);
    }

    public override bool TryRemoveProperty(string propertyName)
    {
      bool result = myPropertiesEditor.TryRemoveProperty(propertyName);

      return RequestUpdateProjectPropertiesIfNecessary(result);
    }

    /// <summary>
    /// Passes its argument through unchanged; the update request is sent only when the change
    /// succeeded.
    /// </summary>
    private bool RequestUpdateProjectPropertiesIfNecessary(bool result)
    {
      // The value returned by UpdateProjectsAsync is not used, so this method does not wait for
      // the update.
      if (result)
        myBackendInterop.UpdateProjectsAsync(new[] {myProjectDescriptor}, ProjectUpdateReason.NonAutoUpdatePath);
      return result;
    }

    public override bool SetProperty(string propertyName, string propertyValue)
    {
      // When the editor reports false, no update is requested and false is returned.
      bool result = myPropertiesEditor.SetProperty(propertyName, propertyValue);
      
      return RequestUpdateProjectPropertiesIfNecessary(result);
    }
  }
}
