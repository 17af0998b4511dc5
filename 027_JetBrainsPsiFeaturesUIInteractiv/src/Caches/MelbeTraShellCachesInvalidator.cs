/*
 * Shell-level cache invalidator, created on demand, that hands the shell caches' database to the
 * base class. Corruption in that database is then logged and followed by a restart request.
 */
using JetBrains.Application;
using JetBrains.Application.Notifications;
using JetBrains.Application.Parts;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.UI.Components;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Caches
{
    [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class MelbeTraShellCachesInvalidator : MelbeTraCachesInvalidator
    {
        public MelbeTraShellCachesInvalidator(Lifetimes.Lifetime lifetime, ShellCaches caches, ApplicationRestartNotification restartHost) : base(lifetime, caches.Db, restartHost)
        {
        }
    }
}
