using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='MimeType']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/MimeType", DoNotGenerateAcw=true)]
	public sealed class MimeType : global::Java.Lang.Object {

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
		/// Wraps one constant of the Java enum. Callers get them from the static methods below.
		/// </summary>
		internal MimeType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/MimeType", typeof (MimeType));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='MimeType']/method[@name='ofAll' and count(parameter)=0]"
		[global::Android.Runtime.Register ("ofAll", "()Ljava/util/Set;", "")]
		public static unsafe global::System.Collections.Generic.ICollection<Welvozo.MatisseLib.MimeType> OfAll ()
		{
			const string __id = "ofAll.()Ljava/util/Set;";
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Every image and video type, as the Java set of enum constants.
			return global::Android.Runtime.JavaSet<Welvozo.MatisseLib.MimeType>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
