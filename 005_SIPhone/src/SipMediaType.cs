/*
 * Holds a native media type as two strings, type and subType, which are read and written through
 * native getters and setters. Each accessor rethrows any exception the native call left pending.
 * The parameterless constructor creates and owns the native object, and Dispose deletes it only if
 * owned, at most once, then clears the handle.
 */
using System;
using System.Runtime.InteropServices;

public class SipMediaType : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal SipMediaType(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SipMediaType obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~SipMediaType() {
    if (!disposed) {
      Dispose();
    }
  }

  public virtual void Dispose() {
    if (!disposed) {
      // Set before anything else, so a later call from the finalizer returns at once and the
      // native delete cannot run twice.
      disposed = true;
      lock(this) {
	if(swigCPtr.Handle != IntPtr.Zero) {
	  if (swigCMemOwn) {
	    swigCMemOwn = false;
	    pjsua2PINVOKE.delete_SipMediaType(swigCPtr);
	  }
	  swigCPtr = new HandleRef(null, IntPtr.Zero);
	}
        GC.SuppressFinalize(this);
      }
    }
  }

  public string type {
    set {
      pjsua2PINVOKE.SipMediaType_type_set(swigCPtr, value);
      if (pjsua2PINVOKE.SWIGPendingException.Pending) throw pjsua2PINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = pjsua2PINVOKE.SipMediaType_type_get(swigCPtr);
      if (pjsua2PINVOKE.SWIGPendingException.Pending) throw pjsua2PINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string subType {
    set {
      pjsua2PINVOKE.SipMediaType_subType_set(swigCPtr, value);
      if (pjsua2PINVOKE.SWIGPendingException.Pending) throw pjsua2PINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = pjsua2PINVOKE.SipMediaType_subType_get(swigCPtr);
      if (pjsua2PINVOKE.SWIGPendingException.Pending) throw pjsua2PINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Passing true marks the new native object as owned by this wrapper.
  /// </summary>
  public SipMediaType() : this(pjsua2PINVOKE.new_SipMediaType(), true) {
  }

  private bool disposed = false;
}
