/*
 * Wraps a native buddy-matching object by handle so that a subclass's override of match can be
 * called from native code. The public constructor creates and owns the native object, then
 * registers a callback only if match is overridden. Dispose deletes the native object at most
 * once, and only when it is owned.
 */
using System;
using System.Runtime.InteropServices;

public class FindBuddyMatch : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateFindBuddyMatch_0 swigDelegate0;

  internal FindBuddyMatch(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(FindBuddyMatch obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FindBuddyMatch() {
    if (!disposed) {
      Dispose();
    }
  }

  public virtual void Dispose() {
    if (!disposed) {
      disposed = true;
      lock(this) {
	if(swigCPtr.Handle != IntPtr.Zero) {
	  if (swigCMemOwn) {
	    swigCMemOwn = false;
	    pjsua2PINVOKE.delete_FindBuddyMatch(swigCPtr);
	  }
	  swigCPtr = new HandleRef(null, IntPtr.Zero);
	}
        GC.SuppressFinalize(this);
      }
    }
  }

  public virtual bool match(string token, Buddy buddy) {
    // An overriding subclass gets the explicit native entry point and any other instance gets the
    // plain one; either way, an exception left pending by the native call is rethrown here.
    bool ret = (SwigDerivedClassHasMethod("match", swigMethodTypes0)) ? pjsua2PINVOKE.FindBuddyMatch_matchSwigExplicitFindBuddyMatch(swigCPtr, token, Buddy.getCPtr(buddy)) : pjsua2PINVOKE.FindBuddyMatch_match(swigCPtr, token, Buddy.getCPtr(buddy));
    if (pjsua2PINVOKE.SWIGPendingException.Pending) throw pjsua2PINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public FindBuddyMatch() : this(pjsua2PINVOKE.new_FindBuddyMatch(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("match", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateFindBuddyMatch_0(SwigDirectormatch);
    pjsua2PINVOKE.FindBuddyMatch_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, 
									System.Reflection.BindingFlags.Instance | 
									System.Reflection.BindingFlags.Public | 
									System.Reflection.BindingFlags.NonPublic, 
									null,
									methodTypes, 
									null);
    // For a plain FindBuddyMatch the found method is declared by FindBuddyMatch itself, and
    // IsSubclassOf on the same type returns false.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(FindBuddyMatch));
    return hasDerivedMethod;
  }

  private bool SwigDirectormatch(string token, IntPtr buddy) {
    // The Buddy wrapper does not own the native buddy, so disposing it deletes nothing.
    return match(token, new Buddy(buddy, false));
  }

  public delegate bool SwigDelegateFindBuddyMatch_0(string token, IntPtr buddy);

  private static Type[] swigMethodTypes0 = new Type[]{ typeof(string), typeof(Buddy) };
  private bool disposed = false;
}
