using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Filters {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse.filter']/class[@name='Filter']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/filter/Filter", DoNotGenerateAcw=true)]
	public abstract class Filter : global::Java.Lang.Object {

		/// <summary>
		/// The Java class name here must match the Register attribute's. _members ties the binding
		/// to that class and backs the members below.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/filter/Filter", typeof (Filter));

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
		/// The runtime wraps an existing Java object through this constructor. DoNotGenerateAcw
		/// means no Java class is generated for this type.
		/// </summary>
		protected Filter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_constraintTypes;
#pragma warning disable 0169
		/// <summary>
		/// Java reaches constraintTypes through this handler, whose name is the third argument of
		/// the Register attribute. The delegate is made once and then cached.
		/// </summary>
		static Delegate GetConstraintTypesHandler ()
		{
			if (cb_constraintTypes == null)
				cb_constraintTypes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ConstraintTypes);
			return cb_constraintTypes;
		}

		static IntPtr n_ConstraintTypes (IntPtr jnienv, IntPtr native__this)
		{
			// Java asks a managed subclass which types it checks; the answer goes back as a Java set.
			var __this = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Filters.Filter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaSet<Welvozo.MatisseLib.MimeType>.ToLocalJniHandle (__this.ConstraintTypes ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.filter']/class[@name='Filter']/method[@name='constraintTypes' and count(parameter)=0]"
		[global::Android.Runtime.Register ("constraintTypes", "()Ljava/util/Set;", "GetConstraintTypesHandler")]
		protected abstract global::System.Collections.Generic.ICollection<Welvozo.MatisseLib.MimeType> ConstraintTypes ();

		static Delegate cb_filter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_;
#pragma warning disable 0169
		static Delegate GetInvokeFilter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_Handler ()
		{
			if (cb_filter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_ == null)
				cb_filter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_InvokeFilter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_);
			return cb_filter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_;
		}

		static IntPtr n_InvokeFilter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_item)
		{
			// DoNotTransfer: the handles belong to the JNI call, so the wrappers do not take
			// ownership of them.
			var __this = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Filters.Filter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			var item = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Internals.Entities.Item> (native_item, JniHandleOwnership.DoNotTransfer);
			// A null cause means the item is accepted.
			return JNIEnv.ToLocalJniHandle (__this.InvokeFilter (context, item));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.filter']/class[@name='Filter']/method[@name='filter' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.welvozo.matisse.internal.entity.Item']]"
		[global::Android.Runtime.Register ("filter", "(Landroid/content/Context;Lcom/welvozo/matisse/internal/entity/Item;)Lcom/welvozo/matisse/internal/entity/IncapableCause;", "GetInvokeFilter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_Handler")]
		public abstract global::Welvozo.MatisseLib.Internals.Entities.IncapableCause InvokeFilter (global::Android.Content.Context context, global::Welvozo.MatisseLib.Internals.Entities.Item item);

	}
}
