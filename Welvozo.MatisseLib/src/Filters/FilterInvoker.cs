/*
 * Bridges the abstract Java class com/welvozo/matisse/filter/Filter to managed code. When a Java
 * object of that class reaches .NET without a more specific managed type, this wrapper forwards
 * its two abstract methods across JNI. Each call looks up the Java method by name and signature in
 * the shared member table, passes arguments as raw JNI handles and wraps the returned local
 * reference as a managed object.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using Java.Interop;
using Welvozo.MatisseLib.Internals.Entities;
using Android.Content;
using Java.Lang;
using Welvozo.MatisseLib.Filters;

namespace Welvozo.MatisseLib.Filters
{
    [Android.Runtime.Register("com/welvozo/matisse/filter/Filter", DoNotGenerateAcw = true)]
    internal class FilterInvoker : Filter
    {
        /// <summary>
        /// Per-type cache of JNI method lookups keyed by the Java class name; both calls below
        /// resolve their target through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/welvozo/matisse/filter/Filter", typeof(FilterInvoker));

        /// <summary>
        /// Wraps an existing Java reference; transfer decides whether this instance takes ownership
        /// of the handle.
        /// </summary>
        public FilterInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override JniPeerMembers JniPeerMembers => _members;

        protected override Type ThresholdType => _members.ManagedPeerType;

        [Android.Runtime.Register("constraintTypes", "()Ljava/util/Set;", "GetConstraintTypesHandler")]
        protected override unsafe global::System.Collections.Generic.ICollection<MimeType> ConstraintTypes()
        {
            const string __id = "constraintTypes.()Ljava/util/Set;";
            // Dispatches virtually on the Java side, so the concrete Java subclass's
            // implementation runs; null because the method takes no arguments.
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
			// Ownership of the returned local reference passes to the JavaSet wrapper.
			return global::Android.Runtime.JavaSet<MimeType>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Android.Runtime.Register("filter", "(Landroid/content/Context;Lcom/welvozo/matisse/internal/entity/Item;)Lcom/welvozo/matisse/internal/entity/IncapableCause;", "GetInvokeFilter_Landroid_content_Context_Lcom_welvozo_matisse_internal_entity_Item_Handler")]
        public override unsafe global::Welvozo.MatisseLib.Internals.Entities.IncapableCause InvokeFilter(global::Android.Content.Context context, global::Welvozo.MatisseLib.Internals.Entities.Item item)
        {
            const string __id = "filter.(Landroid/content/Context;Lcom/welvozo/matisse/internal/entity/Item;)Lcom/welvozo/matisse/internal/entity/IncapableCause;";
            var __args = stackalloc JniArgumentValue[2];
            // A null context is sent as a zero handle, which Java receives as null.
            __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
            __args[1] = new JniArgumentValue((item == null) ? IntPtr.Zero : ((global::Java.Lang.Object)item).Handle);
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
            var __r = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Internals.Entities.IncapableCause>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            // Keeps both managed wrappers reachable until the Java call has returned, so their
            // handles stay valid during it.
            GC.KeepAlive(context);
            GC.KeepAlive(item);
            return __r;
        }
    }
}
