// Stand-in for the IDE integration's declarations of the properties of Visual Studio's hierarchy items (Visual Studio's
// ids).
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.Interop.Declarations.VsShell
{
  public enum VSHPROPID
  {
    Parent = __VSHPROPID.VSHPROPID_Parent,
    FirstChild = __VSHPROPID.VSHPROPID_FirstChild,
    NextSibling = __VSHPROPID.VSHPROPID_NextSibling,
    TypeGuid = __VSHPROPID.VSHPROPID_TypeGuid,
    SaveName = __VSHPROPID.VSHPROPID_SaveName,
    Name = __VSHPROPID.VSHPROPID_Name,
    ExtObject = __VSHPROPID.VSHPROPID_ExtObject,
    FirstVisibleChild = __VSHPROPID.VSHPROPID_FirstVisibleChild,
    NextVisibleSibling = __VSHPROPID.VSHPROPID_NextVisibleSibling,
    ProjectIDGuid = __VSHPROPID.VSHPROPID_ProjectIDGuid
  }
}
