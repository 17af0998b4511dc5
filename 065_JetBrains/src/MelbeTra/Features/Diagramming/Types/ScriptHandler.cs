/*
 * Exposes a COM-visible object whose members are marked as used implicitly, and the type demands
 * full trust from its callers.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;
using JetBrains.Annotations;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    [ComVisible(true)]
    [UsedImplicitly(ImplicitUseTargetFlags.Members)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ScriptHandler
    {
        public ScriptHandler(PopupHelper popupHelper)
        {
        }

        public void Navigate(string url)
        {
        }
    }
}
