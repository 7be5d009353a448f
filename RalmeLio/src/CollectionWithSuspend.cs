/*
 * An ObservableCollection that can hold back collection-change events during bulk edits and then
 * announce them as one Reset. While suspended, OnCollectionChanged only records that something
 * changed. Resume lifts the suspension and raises a single Reset if any change was recorded.
 * AddRange and RemoveRange wrap their loops in this pair.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace RalmeLio
{
    public class CollectionWithSuspend<T> : ObservableCollection<T>
    {
        #region private

        private bool suspended = false;
        private bool collectionChanged = false;

        #endregion

        #region public

        public bool IsSuspended => suspended;

        #endregion

        #region Constructor

        public CollectionWithSuspend()
        {
        }

        public CollectionWithSuspend(IEnumerable<T> collection) : base(collection)
        {
        }

        public CollectionWithSuspend(List<T> list) : base(list)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false when already suspended, which tells the caller it does not own the
        /// matching Resume.
        /// </summary>
        public virtual bool Suspend()
        {
            if (IsSuspended)
                return false;

            suspended = true;

            return true;
        }

        /// <summary>
        /// Returns true only when a Reset was raised. Resuming with no recorded changes, or when
        /// not suspended, returns false.
        /// </summary>
        public virtual bool Resume()
        {
            if (suspended)
            {
                suspended = false;

                if (collectionChanged)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    collectionChanged = false;

                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Only collection-change events are held back. The base class still sends its Count and
        /// indexer property-change notifications for each item.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (suspended)
            {
                collectionChanged = true;
                return;
            }

            base.OnCollectionChanged(e);
        }

        #endregion

        #region Add/Remove Ranges

        public void AddRange(IEnumerable<T> range)
        {
            // Resumes only if this call did the suspending, so a range added inside an outer
            // Suspend stays batched until the outer Resume. For example, adding three items gives
            // one Reset instead of three Add events, and an empty range raises nothing.
            bool alreadySuspended = !Suspend();

            foreach (var d in range)
            {
                Add(d);
            }

            if (!alreadySuspended)
                Resume();
        }

        public void RemoveRange(IEnumerable<T> range)
        {
            // Remove skips items that are not in the collection. If nothing is removed, no Reset
            // follows.
            bool alreadySuspended = !Suspend();

            foreach (var d in range)
            {
                Remove(d);
            }

            if (!alreadySuspended)
                Resume();
        }

        #endregion
    }
}
