using System;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Internals.Entities {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse.internal.entity']/class[@name='CaptureStrategy']"
	/// <summary>
	/// Where a photo taken from the picker is stored (SelectionCreator.CaptureStrategy).
	/// </summary>
	[global::Android.Runtime.Register ("com/welvozo/matisse/internal/entity/CaptureStrategy", DoNotGenerateAcw=true)]
	public class CaptureStrategy : global::Java.Lang.Object {

		/// <summary>
		/// The Java class name must match the Register attribute's; it binds this wrapper to that
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/internal/entity/CaptureStrategy", typeof (CaptureStrategy));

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
		/// The only constructor takes a Java handle, so each instance wraps an object that already
		/// exists on the Java side.
		/// </summary>
		protected CaptureStrategy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	}
}
