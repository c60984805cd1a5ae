/*
 * Lets managed code call a Java object that implements OnSelectedListener, and lets Java calls
 * reach a managed implementation. The constructor validates the handle and keeps a global
 * reference to the object's class, which OnSelected uses to find the onSelected method ID on its
 * first call. Going out, the two managed lists are turned into Java lists for the duration of one
 * call. Coming in, n_OnSelected_Ljava_util_List_Ljava_util_List_ wraps the incoming Java lists and
 * hands them to the managed peer. Dispose releases the class reference.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Listeners {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.welvozo.matisse.listener']/interface[@name='OnSelectedListener']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/listener/OnSelectedListener", DoNotGenerateAcw=true)]
	internal class IOnSelectedListenerInvoker : global::Java.Lang.Object, IOnSelectedListener {

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/listener/OnSelectedListener", typeof (IOnSelectedListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global class reference owned by this instance, used for the method ID lookup; it is zero
		/// once disposed.
		/// </summary>
		IntPtr class_ref;

		public static Welvozo.MatisseLib.Listeners.IOnSelectedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Listeners.IOnSelectedListener> (handle, transfer);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Checks against the interface class, so any Java object that implements
			// OnSelectedListener is accepted, whatever its concrete class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.welvozo.matisse.listener.OnSelectedListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The field is zeroed after the delete, so repeated Dispose calls do not free the
			// global reference again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnSelectedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is promoted to a global one before it is freed, because
			// class_ref must outlive this native frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onSelected_Ljava_util_List_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnSelected_Ljava_util_List_Ljava_util_List_Handler ()
		{
			// The delegate is created on the first request and cached in the static field for all
			// instances.
			if (cb_onSelected_Ljava_util_List_Ljava_util_List_ == null)
				cb_onSelected_Ljava_util_List_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnSelected_Ljava_util_List_Ljava_util_List_);
			return cb_onSelected_Ljava_util_List_Ljava_util_List_;
		}

		static void n_OnSelected_Ljava_util_List_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_uriList, IntPtr native_pathList)
		{
			// None of the three references is taken over, because each one belongs to the Java
			// caller's frame.
			Welvozo.MatisseLib.Listeners.IOnSelectedListener __this = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Listeners.IOnSelectedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java lists of URIs and paths are wrapped as managed IList instances of the
			// matching element type before the managed OnSelected is called.
			global::System.Collections.Generic.IList<global::Android.Net.Uri> uriList = global::Android.Runtime.JavaList<global::Android.Net.Uri>.FromJniHandle (native_uriList, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> pathList = global::Android.Runtime.JavaList<string>.FromJniHandle (native_pathList, JniHandleOwnership.DoNotTransfer);
			__this.OnSelected (uriList, pathList);
		}
#pragma warning restore 0169

		IntPtr id_onSelected_Ljava_util_List_Ljava_util_List_;
		public unsafe void OnSelected (global::System.Collections.Generic.IList<global::Android.Net.Uri> uriList, global::System.Collections.Generic.IList<string> pathList)
		{
			// The ID is looked up once per instance, from this object's own class.
			if (id_onSelected_Ljava_util_List_Ljava_util_List_ == IntPtr.Zero)
				id_onSelected_Ljava_util_List_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "onSelected", "(Ljava/util/List;Ljava/util/List;)V");
			// Each managed list is marshalled into a Java list, and the result is a local
			// reference that this method must free.
			IntPtr native_uriList = global::Android.Runtime.JavaList<global::Android.Net.Uri>.ToLocalJniHandle (uriList);
			IntPtr native_pathList = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (pathList);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_uriList);
			__args [1] = new JValue (native_pathList);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSelected_Ljava_util_List_Ljava_util_List_, __args);
			// Both local references are deleted as soon as the call returns, because nothing else
			// frees them and the number of local reference slots is limited.
			JNIEnv.DeleteLocalRef (native_uriList);
			JNIEnv.DeleteLocalRef (native_pathList);
		}

	}
}
