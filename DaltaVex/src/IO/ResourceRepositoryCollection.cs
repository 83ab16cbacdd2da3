/*
 * Keeps repositories in insertion order on the base collection's List, which allows the same
 * repository to appear more than once. The constructor adds its arguments in order through Add,
 * which appends and returns the new position, while the typed indexer and both removal methods
 * work on that same List.
 */
using System;

using DaltaVex.Utils;

namespace DaltaVex.IO
{
    #region Resource Repository

    /// <summary>
    /// Represents an ordered list of <see cref="IResourceRepository" /> implementations.
    /// </summary>
    public class ResourceRepositoryCollection : TORMERENCollectionWithEvents
    {
        #region Constructors

        /// <summary>
        /// Constructor using a params list of <see cref="IResourceRepository" /> implementations.
        /// A helper constructor for creating this collection.
        /// </summary>
        /// <param name="cRepos">A list of <see cref="IResourceRepository" /> implementations (params).</param>
        public ResourceRepositoryCollection(params IResourceRepository[] cRepos)
        {
            // Adds in argument order, so the first argument gets index 0; calling with no
            // arguments gives an empty list, while passing a null array throws when foreach reads
            // it.
            foreach (IResourceRepository iRepo in cRepos)
            {
                this.Add(iRepo);
            }
        }

        #endregion
        #region Repository List Manipulation

        /// <summary>
        /// Adds a new <see cref="IResourceRepository" /> to this repository list.
        /// It is appended to the end of this list.
        /// </summary>
        /// <param name="cRepository"></param>
        /// <returns></returns>
        public int Add(IResourceRepository cRepository)
        {
            // Returns the index the List reports for the new item, e.g. 2 when two repositories
            // were already present.
            return base.List.Add(cRepository);
        }

        /// <summary>
        /// Removes the first occurrence of the repository in the list.
        /// This implies that there can be multiple occurrences of the same repository in the list.
        /// I'm not sure why anyone would do this, but its possible...
        /// </summary>
        /// <param name="cRepository">The <see cref="IResourceRepository" /> to remove.</param>
        /// <returns>The <paramref name="cRepository" /> removed.</returns>
        public IResourceRepository Remove(IResourceRepository cRepository)
        {
            // Only the first matching entry goes; a repository not in the list is left alone, and
            // the argument is returned either way, so the result does not tell whether anything
            // was removed.
            if (this.List.Contains(cRepository))
            {
                this.List.Remove(cRepository);
            }

            return cRepository;
        }

        /// <summary>
        /// Remove the <see cref="IResourceRepository" /> at the specified index.
        /// </summary>
        /// <param name="iIndex">Index of the <see cref="IResourceRepository" /> to remove.</param>
        /// <returns>The removed <see cref="IResourceRepository" /> implementation.</returns>
        public IResourceRepository Remove(int iIndex)
        {
            // Read before removal so the removed repository can be returned; entries after it move
            // down one index.
            IResourceRepository cRepo = this[iIndex];
            this.List.RemoveAt(iIndex);
            return cRepo;
        }

        /// <summary>
        /// Returns <b>true</b> if the given <see cref="IResourceRepository" /> is in this list.
        /// </summary>
        /// <param name="cRepository"></param>
        /// <returns><b>true</b> if the given <see cref="IResourceRepository" /> is in this list.</returns>
        public bool Contains(IResourceRepository cRepository)
        {
            return this.List.Contains(cRepository);
        }

        /// <summary>
        /// Gets the <see cref="IResourceRepository" /> at iIndex of the list.
        /// </summary>
        /// <param name="iIndex">The index of the <see cref="IResourceRepository" /> to get.</param>
        public IResourceRepository this[int iIndex]
        {
            get
            {
                // The as cast yields null rather than throwing for an entry that is not an
                // IResourceRepository.
                return this.List[iIndex] as IResourceRepository;
            }
        }

        #endregion
    }

    #endregion
}
