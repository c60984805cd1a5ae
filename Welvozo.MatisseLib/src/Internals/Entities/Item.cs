using System;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Internals.Entities {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse.internal.entity']/class[@name='Item']"
	/// <summary>
	/// A selectable media file of the picker (the argument of Filter.InvokeFilter).
	/// </summary>
	[global::Android.Runtime.Register ("com/welvozo/matisse/internal/entity/Item", DoNotGenerateAcw=true)]
	public class Item : global::Java.Lang.Object {

		/// <summary>
		/// The Java class name must match the Register attribute's; it binds this wrapper to that
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/internal/entity/Item", typeof (Item));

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
		/// The only constructor takes a Java handle, so each item wraps one that the Java picker
		/// made.
		/// </summary>
		protected Item (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	}
}
