/*
 * Internal setters for a package's dependency data. In TorritixUpdatePackageInfo, AddRoots and
 * AddRequiredBy append to the existing Dependencies lists, so a graph with non-null lists must be
 * set first.
 */
using System;
using System.Collections.Generic;

namespace Torritix.Obviria.Update
{
    internal interface ITorritixUpdatePackageInfo
    {
        void AddRoots(List<Guid> roots);

        void AddRequiredBy(List<Guid> parents);

        void HasChildren(bool hasChildren);

        void HasParent(bool hasParent);

        void HasRebootRequirement(bool isRebootRequired);

        void AddDependencyGraph(UpdateDependency dependencyGraph);
    }
}
