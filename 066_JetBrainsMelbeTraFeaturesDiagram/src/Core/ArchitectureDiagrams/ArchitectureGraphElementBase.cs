/*
 * Shared base for architecture graph elements that links a diagram element to a project-model
 * element, either directly or through a pointer. The three constructors cover a pointer-backed
 * element, an element held directly, and an unbound element with only an identifier and a name.
 * Bind later attaches a pointer and marks the element bound. GetProjectModelElement returns the
 * held element first and otherwise resolves the pointer against the given solution. Equality and
 * hashing depend only on SolutionIdentifier.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
    [DebuggerDisplay("Name = {Name}, Kind = {Kind}")]
    public abstract class ArchitectureGraphElementBase : IProjectModelGraphElement, ISolutionHolderNode
    {
        [CanBeNull]
        private IProjectModelElementPointer myProjectItemPointer;
        public bool IsBinded { get; set; }
        private readonly string mySolutionIdentifier;
        private readonly string myName;
        /// <summary>
        /// Set only by the second constructor. When present it takes precedence over the pointer in
        /// GetProjectModelElement, and Bind does not replace it.
        /// </summary>
        private readonly IProjectModelElement myProjectModelElement;        
        [CanBeNull]
        private ISolution mySolution;

        protected ArchitectureGraphElementBase(ISolution solution, IProjectModelElementPointer projectItemPointer, string solutionIdentifier, string name)
        {
            mySolution = solution;
            myProjectItemPointer = projectItemPointer;
            mySolutionIdentifier = solutionIdentifier;
            myName = name;
            IsBinded = true;
        }

        protected ArchitectureGraphElementBase(IProjectModelElement projectModelElement, string solutionIdentifier, string name)
        {
            myProjectModelElement = projectModelElement;
            mySolutionIdentifier = solutionIdentifier;
            myName = name;
            IsBinded = true;
            // With a null element, Solution stays null and no pointer is set, so
            // GetProjectModelElement returns null until Bind is called.
            if (projectModelElement != null)
            {
                mySolution = projectModelElement.GetSolution();
            }
        }

        protected ArchitectureGraphElementBase(string solutionIdentifier, string name)
        {
            myProjectItemPointer = null;
            mySolutionIdentifier = solutionIdentifier;
            myName = name;
            // Stays unbound until Bind is called; in this state GetProjectModelElement returns
            // null.
            IsBinded = false;
        }

        [CanBeNull]
        public IProjectModelElement GetProjectModelElement(ISolution solution)
        {
            if (myProjectModelElement != null)
            {
                return myProjectModelElement;
            }
            
            if (myProjectItemPointer != null)
            {
                // The pointer is resolved against the solution passed in, not against the stored
                // Solution.
                return myProjectItemPointer.GetValidProjectElement(solution);
            }
            return null;
        }

        
        public string SolutionIdentifier
        {
            get { return mySolutionIdentifier; }
        }

        public string Name
        {
            get { return myName; }
        }
        /// <summary>
        /// IsValid and Kind start at their defaults here; the node subclasses set IsValid to true.
        /// </summary>
        public bool IsValid { get; set; }
        public ElementKind Kind { get; set; }

        public void Bind(IProjectModelElement projectModelElement)
        {
            myProjectItemPointer = projectModelElement.CreatePointer();
            IsBinded = true;
            mySolution = projectModelElement.GetSolution();
        }

        public sealed override bool Equals(object obj)
        {
            var element = obj as ArchitectureGraphElementBase;
            if (element == null)
                return false;
            return Equals(element);
        }

        /// <summary>
        /// Consistent with Equals: elements with equal identifiers hash alike, and a null
        /// identifier hashes to 0.
        /// </summary>
        public sealed override int GetHashCode()
        {
            if (SolutionIdentifier == null)
                return 0;
            return SolutionIdentifier.GetHashCode();
        }

        /// <summary>
        /// Two elements are equal when their SolutionIdentifier strings are equal by ordinal
        /// comparison. An argument whose identifier is null compares as not equal.
        /// </summary>
        public bool Equals([NotNull] ArchitectureGraphElementBase element)
        {
            if (element.SolutionIdentifier == null)
                return false;
            return element.SolutionIdentifier.Equals(SolutionIdentifier);
        }

        public ISolution Solution
        {
            get { return mySolution; }
        }
    }
}
