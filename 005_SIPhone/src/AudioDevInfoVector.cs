/*
 * Wraps a native vector of AudioDevInfo items, reached through the handle in swigCPtr, as a .NET
 * IList so callers can index, copy, search, edit and enumerate it. Every member forwards to a
 * pjsua2PINVOKE call on that handle, and most edits then call ThrowPendingException so an error
 * recorded by the native call surfaces as a .NET exception. Item wrappers from the indexer do not
 * own their native memory, while CopyTo hands out owning copies. The nested enumerator reads items
 * through the indexer and stops once the native size differs from the size it saw at creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class AudioDevInfoVector : IDisposable, IList<AudioDevInfo>, ICollection<AudioDevInfo>, IEnumerable<AudioDevInfo>, IEnumerable
{
    /// <summary>
    /// Handle to the native vector; it becomes a zero handle after Dispose, so any later call
    /// passes a null native pointer.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// True only when this wrapper must delete the native vector; it is cleared before the delete
    /// so the vector cannot be freed twice.
    /// </summary>
    protected bool swigCMemOwn;
    private bool disposed = false;

    internal AudioDevInfoVector(IntPtr cPtr, bool cMemoryOwn)
    {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Lets other wrappers pass this vector to native calls; a null vector becomes a zero handle.
    /// </summary>
    internal static HandleRef getCPtr(AudioDevInfoVector obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only when Dispose was never called, because Dispose suppresses finalization.
    /// </summary>
    ~AudioDevInfoVector()
    {
        if (!disposed)
        {
            Dispose();
        }
    }

    public virtual void Dispose()
    {
        if (disposed)
        {
            return;
        }

        // The flag is set before taking the lock, so a second Dispose call, including the one from
        // the finalizer, returns at once.
        disposed = true;
        lock (this)
        {
            if (swigCPtr.Handle != IntPtr.Zero)
            {
                if (swigCMemOwn)
                {
                    swigCMemOwn = false;
                    // The native vector is deleted only when owned; a borrowed vector just loses
                    // its handle and stays alive on the native side.
                    pjsua2PINVOKE.delete_AudioDevInfoVector(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Casts each element to AudioDevInfo while iterating, so any item of another type throws
    /// InvalidCastException part way through, leaving the earlier items already added.
    /// </summary>
    public AudioDevInfoVector(ICollection c) : this()
    {
        if (c == null)
            throw new ArgumentNullException("c");
        foreach (AudioDevInfo element in c)
        {
            Add(element);
        }
    }

    public bool IsFixedSize
    {
        get { return false; }
    }

    public bool IsReadOnly
    {
        get { return false; }
    }

    public AudioDevInfo this[int index]
    {
        get { return getitem(index); }
        set { setitem(index, value); }
    }

    public int Capacity
    {
        get { return (int)capacity(); }
        set
        {
            // Capacity cannot be set below the current count, e.g. with 3 items a value of 2
            // throws; an equal or larger value goes to reserve.
            if (value < size())
                throw new ArgumentOutOfRangeException("Capacity");
            reserve((uint)value);
        }
    }

    public int Count
    {
        get { return (int)size(); }
    }

    public bool IsSynchronized
    {
        get { return false; }
    }

    public void CopyTo(AudioDevInfo[] array)
    {
        // Copies the whole vector into array starting at position 0.
        CopyTo(0, array, 0, Count);
    }

    public void CopyTo(AudioDevInfo[] array, int arrayIndex)
    {
        CopyTo(0, array, arrayIndex, Count);
    }

    public void CopyTo(int index, AudioDevInfo[] array, int arrayIndex, int count)
    {
        if (array == null)
            throw new ArgumentNullException("array");
        if (index < 0)
            throw new ArgumentOutOfRangeException("index", "Value is less than zero");
        if (arrayIndex < 0)
            throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
        if (count < 0)
            throw new ArgumentOutOfRangeException("count", "Value is less than zero");
        if (array.Rank > 1)
            throw new ArgumentException("Multi dimensional array.", "array");
        // Both bounds are checked before anything is copied. For example, with Count 3, index 1
        // and count 2 give 1 + 2 = 3, which is allowed; count 3 would give 4 and throw.
        if (index + count > Count || arrayIndex + count > array.Length)
            throw new ArgumentException("Number of elements to copy is too large.");
        for (int i = 0; i < count; i++)
            array.SetValue(getitemcopy(index + i), arrayIndex + i);
    }

    IEnumerator<AudioDevInfo> IEnumerable<AudioDevInfo>.GetEnumerator()
    {
        return new AudioDevInfoVectorEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return new AudioDevInfoVectorEnumerator(this);
    }

    public AudioDevInfoVectorEnumerator GetEnumerator()
    {
        return new AudioDevInfoVectorEnumerator(this);
    }

    public void Clear()
    {
        pjsua2PINVOKE.AudioDevInfoVector_Clear(swigCPtr);
    }

    public void Add(AudioDevInfo x)
    {
        pjsua2PINVOKE.AudioDevInfoVector_Add(swigCPtr, AudioDevInfo.getCPtr(x));
    }

    private uint size()
    {
        return pjsua2PINVOKE.AudioDevInfoVector_size(swigCPtr);
    }

    private uint capacity()
    {
        return pjsua2PINVOKE.AudioDevInfoVector_capacity(swigCPtr);
    }

    private void reserve(uint n)
    {
        pjsua2PINVOKE.AudioDevInfoVector_reserve(swigCPtr, n);
    }

    /// <summary>
    /// The parameterless constructor creates an empty native vector that this wrapper owns.
    /// </summary>
    public AudioDevInfoVector() : this(pjsua2PINVOKE.new_AudioDevInfoVector__SWIG_0(), true)
    {
    }

    public AudioDevInfoVector(AudioDevInfoVector other) : this(pjsua2PINVOKE.new_AudioDevInfoVector__SWIG_1(getCPtr(other)), true)
    {
        // The copy constructor and the capacity constructor check for a pending native error after
        // the native vector is created.
        ThrowPendingException();
    }

    public AudioDevInfoVector(int capacity) : this(pjsua2PINVOKE.new_AudioDevInfoVector__SWIG_2(capacity), true)
    {
        ThrowPendingException();
    }

    /// <summary>
    /// Native calls report failures by leaving an exception pending rather than throwing across the
    /// boundary; this rethrows it on the managed side.
    /// </summary>
    private static void ThrowPendingException()
    {
        if (pjsua2PINVOKE.SWIGPendingException.Pending)
            throw pjsua2PINVOKE.SWIGPendingException.Retrieve();
    }

    private static AudioDevInfo WrapItem(IntPtr cPtr)
    {
        // The item wrapper does not own its native element, so disposing it leaves the element in
        // the vector untouched; a zero pointer maps to null.
        AudioDevInfo item = (cPtr == IntPtr.Zero) ? null : new AudioDevInfo(cPtr, false);
        ThrowPendingException();
        return item;
    }

    private static AudioDevInfoVector WrapVector(IntPtr cPtr)
    {
        // A vector returned by GetRange or Repeat is newly built on the native side, so its
        // wrapper owns it and deletes it on Dispose.
        AudioDevInfoVector vector = (cPtr == IntPtr.Zero) ? null : new AudioDevInfoVector(cPtr, true);
        ThrowPendingException();
        return vector;
    }

    private AudioDevInfo getitemcopy(int index)
    {
        // The copy is a new native object, so its wrapper owns it and frees it when disposed.
        IntPtr cPtr = pjsua2PINVOKE.AudioDevInfoVector_getitemcopy(swigCPtr, index);
        AudioDevInfo item = (cPtr == IntPtr.Zero) ? null : new AudioDevInfo(cPtr, true);
        ThrowPendingException();
        return item;
    }

    private AudioDevInfo getitem(int index)
    {
        // Backs both the indexer getter and the enumerator, so every item they return is a
        // non-owning wrapper.
        return WrapItem(pjsua2PINVOKE.AudioDevInfoVector_getitem(swigCPtr, index));
    }

    private void setitem(int index, AudioDevInfo val)
    {
        pjsua2PINVOKE.AudioDevInfoVector_setitem(swigCPtr, index, AudioDevInfo.getCPtr(val));
        ThrowPendingException();
    }

    public void AddRange(AudioDevInfoVector values)
    {
        // Passing null for values sends a zero handle; any error the native side records for it is
        // rethrown here.
        pjsua2PINVOKE.AudioDevInfoVector_AddRange(swigCPtr, getCPtr(values));
        ThrowPendingException();
    }

    public AudioDevInfoVector GetRange(int index, int count)
    {
        return WrapVector(pjsua2PINVOKE.AudioDevInfoVector_GetRange(swigCPtr, index, count));
    }

    public void Insert(int index, AudioDevInfo x)
    {
        pjsua2PINVOKE.AudioDevInfoVector_Insert(swigCPtr, index, AudioDevInfo.getCPtr(x));
        ThrowPendingException();
    }

    public void InsertRange(int index, AudioDevInfoVector values)
    {
        pjsua2PINVOKE.AudioDevInfoVector_InsertRange(swigCPtr, index, getCPtr(values));
        ThrowPendingException();
    }

    public void RemoveAt(int index)
    {
        pjsua2PINVOKE.AudioDevInfoVector_RemoveAt(swigCPtr, index);
        ThrowPendingException();
    }

    public void RemoveRange(int index, int count)
    {
        pjsua2PINVOKE.AudioDevInfoVector_RemoveRange(swigCPtr, index, count);
        ThrowPendingException();
    }

    public static AudioDevInfoVector Repeat(AudioDevInfo value, int count)
    {
        return WrapVector(pjsua2PINVOKE.AudioDevInfoVector_Repeat(AudioDevInfo.getCPtr(value), count));
    }

    public void Reverse()
    {
        pjsua2PINVOKE.AudioDevInfoVector_Reverse__SWIG_0(swigCPtr);
    }

    public void Reverse(int index, int count)
    {
        pjsua2PINVOKE.AudioDevInfoVector_Reverse__SWIG_1(swigCPtr, index, count);
        ThrowPendingException();
    }

    public void SetRange(int index, AudioDevInfoVector values)
    {
        pjsua2PINVOKE.AudioDevInfoVector_SetRange(swigCPtr, index, getCPtr(values));
        ThrowPendingException();
    }

    public bool Contains(AudioDevInfo value)
    {
        return pjsua2PINVOKE.AudioDevInfoVector_Contains(swigCPtr, AudioDevInfo.getCPtr(value));
    }

    public int IndexOf(AudioDevInfo value)
    {
        return pjsua2PINVOKE.AudioDevInfoVector_IndexOf(swigCPtr, AudioDevInfo.getCPtr(value));
    }

    public int LastIndexOf(AudioDevInfo value)
    {
        return pjsua2PINVOKE.AudioDevInfoVector_LastIndexOf(swigCPtr, AudioDevInfo.getCPtr(value));
    }

    public bool Remove(AudioDevInfo value)
    {
        return pjsua2PINVOKE.AudioDevInfoVector_Remove(swigCPtr, AudioDevInfo.getCPtr(value));
    }

    public sealed class AudioDevInfoVectorEnumerator : IEnumerator<AudioDevInfo>, IDisposable, IEnumerator
    {
        /// <summary>
        /// Enumeration works on the live collection, not on a snapshot of its items; only the count
        /// is captured.
        /// </summary>
        private AudioDevInfoVector collectionRef;
        private int currentIndex;
        private object currentObject;
        /// <summary>
        /// The count seen at creation; a later change in the count ends enumeration and makes Reset
        /// throw.
        /// </summary>
        private int currentSize;

        public AudioDevInfoVectorEnumerator(AudioDevInfoVector collection)
        {
            collectionRef = collection;
            currentIndex = -1;
            currentObject = null;
            currentSize = collectionRef.Count;
        }

        public AudioDevInfo Current
        {
            get
            {
                // The checks run in order: not started, past the captured size, then no current
                // item, which is how it is left after MoveNext fails.
                if (currentIndex == -1)
                    throw new InvalidOperationException("Enumeration not started.");
                if (currentIndex > currentSize - 1)
                    throw new InvalidOperationException("Enumeration finished.");
                if (currentObject == null)
                    throw new InvalidOperationException("Collection modified.");
                return (AudioDevInfo)currentObject;
            }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            int size = collectionRef.Count;
            // Moves on only while items remain and the size is unchanged. For example, with 2
            // items the calls yield indexes 0 and 1, and the third call fails because 2 < 2 is
            // false.
            bool moveOkay = (currentIndex + 1 < size) && (size == currentSize);
            if (moveOkay)
            {
                currentIndex++;
                currentObject = collectionRef[currentIndex];
            }
            else
            {
                // Clearing the item here makes Current throw after a failed move instead of
                // returning a stale item.
                currentObject = null;
            }
            return moveOkay;
        }

        public void Reset()
        {
            currentIndex = -1;
            currentObject = null;
            // Resets the position first, then throws if the count changed since the enumerator was
            // created.
            if (collectionRef.Count != currentSize)
            {
                throw new InvalidOperationException("Collection modified.");
            }
        }

        public void Dispose()
        {
            // Dispose only resets the position; it does not release the collection or its native
            // memory.
            currentIndex = -1;
            currentObject = null;
        }
    }
}
