/*
 * Solution-level cache invalidator that passes the solution caches' database to the base class.
 * Corruption found there is logged and followed by a restart request, in the same way as for the
 * shell caches.
 */
using JetBrains.Application.Notifications;
using JetBrains.Application.Parts;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.UI.Components;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Caches
{
    [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class MelbeTraSolutionCachesInvalidator : MelbeTraCachesInvalidator
    {
        public MelbeTraSolutionCachesInvalidator(Lifetimes.Lifetime lifetime, SolutionCaches caches, ApplicationRestartNotification restartHost) : base(lifetime, caches.Db, restartHost)
        {
        }
    }
}
