/*
 * Forwards Unity trigger enter, stay and exit events to Boo callables set through
 * SetCallbackFuncs, passing the other collider as the only argument; an event whose callable is
 * unset is ignored.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class TriggerCallback : MonoBehaviour
{
	private Boo.Lang.ICallable enterCallbackFunc;
	private Boo.Lang.ICallable stayCallbackFunc;
	private Boo.Lang.ICallable exitCallbackFunc;

	public void OnTriggerEnter(Collider other)
	{
		if (enterCallbackFunc != null)
			enterCallbackFunc.Call(new object[] { other });
	}

	public void OnTriggerStay(Collider other)
	{
		if (stayCallbackFunc != null)
			stayCallbackFunc.Call(new object[] { other });
	}

	public void OnTriggerExit(Collider other)
	{
		if (exitCallbackFunc != null)
			exitCallbackFunc.Call(new object[] { other });
	}

	public void SetCallbackFuncs(object enter, object stay, object exit)
	{
		// All three callables are replaced together, each coerced to Boo.Lang.ICallable from
		// whatever object the caller passes.
		enterCallbackFunc = (Boo.Lang.ICallable)RuntimeServices.Coerce(enter, typeof(Boo.Lang.ICallable));
		stayCallbackFunc = (Boo.Lang.ICallable)RuntimeServices.Coerce(stay, typeof(Boo.Lang.ICallable));
		exitCallbackFunc = (Boo.Lang.ICallable)RuntimeServices.Coerce(exit, typeof(Boo.Lang.ICallable));
	}
}
