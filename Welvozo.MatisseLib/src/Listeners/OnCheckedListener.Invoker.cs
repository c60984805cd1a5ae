/*
 * Lets managed code call a Java object that implements OnCheckedListener, and lets Java calls
 * reach a managed implementation. The constructor validates the handle and then holds a global
 * reference to the object's runtime class. OnCheck uses that class reference to look up and cache
 * the onCheck method ID, and Dispose releases it. n_OnCheck_Z is the reverse path: it maps an
 * incoming Java call to the managed peer's OnCheck.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Listeners {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.welvozo.matisse.listener']/interface[@name='OnCheckedListener']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/listener/OnCheckedListener", DoNotGenerateAcw=true)]
	internal class IOnCheckedListenerInvoker : global::Java.Lang.Object, IOnCheckedListener {

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/listener/OnCheckedListener", typeof (IOnCheckedListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global reference to the wrapped object's own runtime class, not to the interface; it is
		/// zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		public static Welvozo.MatisseLib.Listeners.IOnCheckedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Listeners.IOnCheckedListener> (handle, transfer);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Runs inside the base constructor call, so a handle whose object does not implement the
		/// interface raises InvalidCastException before the wrapper is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.welvozo.matisse.listener.OnCheckedListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deleting the global reference once and then zeroing the field stops a second Dispose
			// from freeing it twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnCheckedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// A local reference dies when the current native frame returns, so the class is
			// promoted to a global reference and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onCheck_Z;
#pragma warning disable 0169
		static Delegate GetOnCheck_ZHandler ()
		{
			// The delegate is built on the first request and the same instance is returned
			// afterwards.
			if (cb_onCheck_Z == null)
				cb_onCheck_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_OnCheck_Z);
			return cb_onCheck_Z;
		}

		static void n_OnCheck_Z (IntPtr jnienv, IntPtr native__this, bool isChecked)
		{
			// DoNotTransfer is used because the reference to the receiver belongs to the Java
			// caller, so the lookup must not release it.
			Welvozo.MatisseLib.Listeners.IOnCheckedListener __this = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Listeners.IOnCheckedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnCheck (isChecked);
		}
#pragma warning restore 0169

		IntPtr id_onCheck_Z;
		public unsafe void OnCheck (bool isChecked)
		{
			// The method ID is looked up against class_ref on the first call and cached in this
			// instance for later calls.
			if (id_onCheck_Z == IntPtr.Zero)
				id_onCheck_Z = JNIEnv.GetMethodID (class_ref, "onCheck", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (isChecked);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCheck_Z, __args);
		}

	}
}
