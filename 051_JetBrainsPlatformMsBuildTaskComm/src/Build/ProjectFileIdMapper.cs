/*
 * Maps MSBuild project instance ids to the root project file they were started under. A started
 * event without a positive parent id makes its file a root with its own id set. One with a known
 * parent inherits that parent's root and joins its set, and one with an unknown parent is rejected
 * so the caller can retry it later. Both maps are exposed through the explicitly implemented
 * IProjectFileIdStorage properties.
 */
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build
{
    public class ProjectFileIdMapper : IProjectFileIdStorage
    {
        private readonly ILogger myLogger;
        private readonly IDictionary<string, JetHashSet<int>> myRealProjectToAllMap = new Dictionary<string, JetHashSet<int>>(System.StringComparer.InvariantCultureIgnoreCase);
        private readonly IDictionary<int, string> myIdToRealProjectMap = new Dictionary<int, string>();

        public ProjectFileIdMapper(ILogger logger)
        {
            myLogger = logger;
        }

        public bool TryProcessProjectStartedEvent(string projectFile, int id, int parentId)
        {
            if (parentId > 0)
            {
                string realProject;
                if (!myIdToRealProjectMap.TryGetValue(parentId, out realProject))
                {
                    return false;
                }
                // Each root file gets its id set when its first id is mapped, so the indexer here
                // finds the parent root's set.
                myIdToRealProjectMap[id] = realProject;
                myRealProjectToAllMap[realProject].Add(id);
            }
            else
            {
                string currentRealProject;
                if (myIdToRealProjectMap.TryGetValue(id, out currentRealProject))
                {
                    // A root id seen again with a different file is only logged and the first
                    // mapping stays; this comparison is case-sensitive, unlike the dictionaries.
                    if (currentRealProject != projectFile)
                    {
                        myLogger.Error("Unexpected project file. Id = {0}. ParentId={1}. Expected project = {2}. Received project={3}", id, parentId, currentRealProject, projectFile);
                    }
                }
                else
                {
                    myIdToRealProjectMap[id] = projectFile;
                    var hashSet = new JetHashSet<int>();
                    myRealProjectToAllMap[projectFile] = hashSet;
                    hashSet.Add(id);
                }
            }
            return true;
        }

        /// <summary>
        /// A finished event is accepted once a started event has mapped its id.
        /// </summary>
        public bool TryProcessProjectFinishedEvent(int id)
        {
            return myIdToRealProjectMap.ContainsKey(id);
        }

        /// <summary>
        /// Returns the live set, so ids mapped later appear in it; an unknown file logs an error
        /// and yields a new empty set.
        /// </summary>
        public JetHashSet<int> GetProjectIds(string projectFile)
        {
            JetHashSet<int> projectIds;
            if (myRealProjectToAllMap.TryGetValue(projectFile, out projectIds))
            {
                return projectIds;
            }
            myLogger.Error("Can't find ids for project file {0}", projectFile);
            return new JetHashSet<int>();
        }

        IDictionary<string, JetHashSet<int>> IProjectFileIdStorage.RealProjectToAllMap
        {
            get { return myRealProjectToAllMap; }
        }

        IDictionary<int, string> IProjectFileIdStorage.IdToRealProjectMap
        {
            get { return myIdToRealProjectMap; }
        }
    }
}
