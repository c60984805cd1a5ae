using System;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Internals.Entities {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse.internal.entity']/class[@name='IncapableCause']"
	/// <summary>
	/// Why a filter refuses an item (Filter.InvokeFilter's answer; null accepts it).
	/// </summary>
	[global::Android.Runtime.Register ("com/welvozo/matisse/internal/entity/IncapableCause", DoNotGenerateAcw=true)]
	public class IncapableCause : global::Java.Lang.Object {

		/// <summary>
		/// The Java class name must match the Register attribute's; it binds this wrapper to that
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/internal/entity/IncapableCause", typeof (IncapableCause));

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
		/// The only constructor takes a Java handle, so a cause can only wrap one that was made in
		/// Java.
		/// </summary>
		protected IncapableCause (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	}
}
