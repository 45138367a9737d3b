/*
 * Priority queue of IPriorityQueueElement items, kept in an ObservableCollection ordered by
 * PriorityLevel from the highest numeric level down. Push inserts each element ahead of the first
 * one with an equal or lower level, so among equal levels the newest comes first. Popup only reads
 * the head. Every change on the inner collection is relayed through the queue's CollectionChanged
 * event, so bindings follow the queue. Push and both Clear overloads lock on the instance; Popup,
 * Count and enumeration do not.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace QualaZo.QualaZo_II.Tools
{


    /// <summary>
    /// Class response for implement priority queue
    /// </summary>
    class PriorityQueue : IEnumerable<IPriorityQueueElement>, ICollection, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Queue object
        /// </summary>
        ObservableCollection<IPriorityQueueElement> obList = null;

        /// <summary>
        /// Class Constructor
        /// </summary>
        public PriorityQueue()
        {
            // This relay is the only source of the queue's CollectionChanged, so Push and Clear
            // notify listeners without raising events themselves.
            obList = new ObservableCollection<IPriorityQueueElement>();
            obList.CollectionChanged += new NotifyCollectionChangedEventHandler(DoOnCollectionChanged);
        }

        /// <summary>
        /// Pusup to top elem
        /// </summary>
        public void Push(IPriorityQueueElement elem)
        {
            IPriorityQueueElement temp = null;
            lock (this)
            {
                if (obList.Count == 0)
                {
                    obList.Add(elem);
                }
                else
                {
                    try
                    {
                        // First throws InvalidOperationException when no element qualifies, and
                        // the catch turns that into null so the new element goes to the end.
                        // Example: levels [5,3,1], pushing a 3 finds the existing 3 at index 1 and
                        // gives [5,3new,3,1].
                        temp = obList.First(e => (int)e.PriorityLevel <= (int)elem.PriorityLevel);
                    }
                    catch (Exception)
                    {
                        temp = null;
                    }
                    if (temp != null)
                    {
                        obList.Insert(obList.IndexOf(temp), elem);
                    }
                    else
                    {
                        obList.Add(elem);
                    }

                }
            }
        }

        /// <summary>
        /// Pop top element from queue.<br>
        /// NOTE: It'not remove elem from queue!
        /// </summary>
        /// <returns></returns>
        public IPriorityQueueElement Popup()
        {

            // Throws ArgumentOutOfRangeException when the queue is empty; the element stays in the
            // queue and the read is not locked.
            return obList[0];
        }

        public void Clear()
        {
            lock (this)
            {
                obList.Clear();
            }
        }

        /// <summary>
        /// Matches are gathered first and removed in a second pass, because removing from obList
        /// while it is being enumerated would throw.
        /// </summary>
        public void Clear(EPriorityLevel withPriority)
        {
            var remove = new List<IPriorityQueueElement>();
            lock (this)
            {
                remove = new List<IPriorityQueueElement>();
                foreach (var item in obList)
                {
                    if (item.PriorityLevel == withPriority)
                    {
                        remove.Add(item);
                    }
                }
                foreach (var item in remove)
                {
                    // Each Remove raises its own CollectionChanged notification, one per matching
                    // element.
                    obList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Support for collections iteration
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(Array array, int index)
        {
            (obList as ICollection).CopyTo(array, index);
        }



        /// <summary>
        /// Current number of elements in query
        /// </summary>
        public int Count { get { return obList.Count; } }

        /// <summary>
        /// Reading IsSynchronized or SyncRoot throws, so ICollection consumers cannot use them.
        /// </summary>
        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerator<IPriorityQueueElement> GetEnumerator()
        {
            return (obList as IEnumerable<IPriorityQueueElement>).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (obList as IEnumerable).GetEnumerator();
        }

        /// <summary>
        /// The accessors discard the handlers, so PropertyChanged subscribers never get notified,
        /// including for Count.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {

            }

            remove
            {

            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Forwards the inner events unchanged; the sender is obList, not this queue.
        /// </summary>
        private void DoOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(sender, e);
            }
        }
    }
}
