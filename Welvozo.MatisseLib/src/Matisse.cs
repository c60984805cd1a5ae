using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='Matisse']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/Matisse", DoNotGenerateAcw=true)]
	public sealed class Matisse : global::Java.Lang.Object {

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Wraps an existing Java object. Callers get instances from From.
		/// </summary>
		internal Matisse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/Matisse", typeof (Matisse));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='Matisse']/method[@name='from' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("from", "(Landroid/app/Activity;)Lcom/welvozo/matisse/Matisse;", "")]
		public static unsafe Welvozo.MatisseLib.Matisse From (global::Android.App.Activity activity)
		{
			const string __id = "from.(Landroid/app/Activity;)Lcom/welvozo/matisse/Matisse;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The activity is the one that receives the picker's result in OnActivityResult.
			__args [0] = new JniArgumentValue ((object) activity == null ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Matisse> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (activity);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='Matisse']/method[@name='choose' and count(parameter)=1 and parameter[1][@type='java.util.Set&lt;com.welvozo.matisse.MimeType&gt;']]"
		[global::Android.Runtime.Register ("choose", "(Ljava/util/Set;)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator Choose (global::System.Collections.Generic.ICollection<Welvozo.MatisseLib.MimeType> mimeTypes)
		{
			const string __id = "choose.(Ljava/util/Set;)Lcom/welvozo/matisse/SelectionCreator;";
			// A set from MimeType.OfAll goes back as the same Java set; any other collection is
			// copied into a new one for this call.
			IntPtr native_mimeTypes = global::Android.Runtime.JavaSet<Welvozo.MatisseLib.MimeType>.ToLocalJniHandle (mimeTypes);
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (native_mimeTypes);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_mimeTypes);
			GC.KeepAlive (mimeTypes);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='Matisse']/method[@name='obtainResult' and count(parameter)=1 and parameter[1][@type='android.content.Intent']]"
		[global::Android.Runtime.Register ("obtainResult", "(Landroid/content/Intent;)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::Android.Net.Uri> ObtainResult (global::Android.Content.Intent data)
		{
			const string __id = "obtainResult.(Landroid/content/Intent;)Ljava/util/List;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((object) data == null ? IntPtr.Zero : ((global::Java.Lang.Object) data).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// The Uris of the chosen files, in the order they were chosen.
			var __rsval = global::Android.Runtime.JavaList<global::Android.Net.Uri>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (data);
			return __rsval;
		}

	}
}
