/*
 * Exposes a set of static Java helpers, which take content URIs, resolvers, activities, byte
 * counts and items, to C#. Each method packs its arguments into a stack-allocated JNI argument
 * array, calls the Java static method through the shared _members table by its name-and-signature
 * key, and wraps the result. Object arguments travel as raw JNI handles, and a null argument is
 * sent as a zero handle. Object results come back as managed wrappers that take over the returned
 * local reference. Every bound method is static, and instances exist only as wrappers around
 * existing Java references.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib.Internals.Utils {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/internal/utils/PhotoMetadataUtils", DoNotGenerateAcw=true)]
	public sealed class PhotoMetadataUtils : global::Java.Lang.Object {

		/// <summary>
		/// Internal accessor for the JNI handle of the Java class that _members resolved from its
		/// JNI type name.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the Java.Lang.Object base this type's member table, which it uses for member
		/// lookups on instances.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report the Java class and managed type this wrapper
		/// stands for, and the Java.Lang.Object base uses them when dispatching calls on an
		/// instance.
		/// </summary>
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
		/// Wraps an existing Java reference; transfer tells the base whether the wrapper takes over
		/// that reference or leaves it with the caller.
		/// </summary>
		internal PhotoMetadataUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Shared member table keyed by the JNI class name. It resolves the Java class and caches
		/// method IDs by their name-and-signature key, and every method below calls through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/internal/utils/PhotoMetadataUtils", typeof (PhotoMetadataUtils));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']/method[@name='getBitmapBound' and count(parameter)=2 and parameter[1][@type='android.content.ContentResolver'] and parameter[2][@type='android.net.Uri']]"
		[global::Android.Runtime.Register ("getBitmapBound", "(Landroid/content/ContentResolver;Landroid/net/Uri;)Landroid/graphics/Point;", "")]
		public static unsafe global::Android.Graphics.Point GetBitmapBound (global::Android.Content.ContentResolver resolver, global::Android.Net.Uri uri)
		{
			// The key is the Java method name, a dot and its JNI signature; if it does not match a
			// Java method, the lookup fails when the call is made, not at load time.
			const string __id = "getBitmapBound.(Landroid/content/ContentResolver;Landroid/net/Uri;)Landroid/graphics/Point;";
			// The argument array lives on the stack only for this call, so no heap allocation is
			// made per call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// A null resolver becomes a zero handle, which Java receives as null; the cast to
			// Java.Lang.Object is only there to reach the Handle property.
			__args [0] = new JniArgumentValue ((object) resolver == null ? IntPtr.Zero : ((global::Java.Lang.Object) resolver).Handle);
			__args [1] = new JniArgumentValue ((object) uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
			// Static call with no receiver; the result is a JNI local reference to the returned
			// Java Point.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// TransferLocalRef gives the local reference to the new wrapper, which then owns and
			// releases it; a zero handle yields null.
			var __rsval = global::Java.Lang.Object.GetObject<global::Android.Graphics.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			 // Keeps both argument wrappers reachable until the Java call has returned, so their
			 // handles cannot be released while Java still uses them.
			 GC.KeepAlive (resolver);
			 GC.KeepAlive (uri);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']/method[@name='getBitmapSize' and count(parameter)=2 and parameter[1][@type='android.net.Uri'] and parameter[2][@type='android.app.Activity']]"
		[global::Android.Runtime.Register ("getBitmapSize", "(Landroid/net/Uri;Landroid/app/Activity;)Landroid/graphics/Point;", "")]
		public static unsafe global::Android.Graphics.Point GetBitmapSize (global::Android.Net.Uri uri, global::Android.App.Activity activity)
		{
			// The URI comes first and an Activity replaces the resolver here; the order of the
			// arguments in the array must match the JNI signature in this key.
			const string __id = "getBitmapSize.(Landroid/net/Uri;Landroid/app/Activity;)Landroid/graphics/Point;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((object) uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
			__args [1] = new JniArgumentValue ((object) activity == null ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			var __rsval = global::Java.Lang.Object.GetObject<global::Android.Graphics.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			 GC.KeepAlive (uri);
			 GC.KeepAlive (activity);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']/method[@name='getPath' and count(parameter)=2 and parameter[1][@type='android.content.ContentResolver'] and parameter[2][@type='android.net.Uri']]"
		[global::Android.Runtime.Register ("getPath", "(Landroid/content/ContentResolver;Landroid/net/Uri;)Ljava/lang/String;", "")]
		public static unsafe string GetPath (global::Android.Content.ContentResolver resolver, global::Android.Net.Uri uri)
		{
			// Same argument handling as GetBitmapBound, but the Java result is a string rather
			// than an object wrapper.
			const string __id = "getPath.(Landroid/content/ContentResolver;Landroid/net/Uri;)Ljava/lang/String;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((object) resolver == null ? IntPtr.Zero : ((global::Java.Lang.Object) resolver).Handle);
			__args [1] = new JniArgumentValue ((object) uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// Converts the returned java.lang.String into a managed string and, because of
			// TransferLocalRef, frees the local reference; a zero handle gives null.
			var __rsval = JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			 GC.KeepAlive (resolver);
			 GC.KeepAlive (uri);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']/method[@name='getPixelsCount' and count(parameter)=2 and parameter[1][@type='android.content.ContentResolver'] and parameter[2][@type='android.net.Uri']]"
		[global::Android.Runtime.Register ("getPixelsCount", "(Landroid/content/ContentResolver;Landroid/net/Uri;)I", "")]
		public static unsafe int GetPixelsCount (global::Android.Content.ContentResolver resolver, global::Android.Net.Uri uri)
		{
			const string __id = "getPixelsCount.(Landroid/content/ContentResolver;Landroid/net/Uri;)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((object) resolver == null ? IntPtr.Zero : ((global::Java.Lang.Object) resolver).Handle);
			__args [1] = new JniArgumentValue ((object) uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
			// The int result is returned by value, so there is no wrapper to build and no
			// reference to free.
			var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
			 GC.KeepAlive (resolver);
			 GC.KeepAlive (uri);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']/method[@name='getSizeInMB' and count(parameter)=1 and parameter[1][@type='long']]"
		[global::Android.Runtime.Register ("getSizeInMB", "(J)F", "")]
		public static unsafe float GetSizeInMB (long sizeInBytes)
		{
			// Takes a single primitive argument, so there is no null check and no GC.KeepAlive.
			const string __id = "getSizeInMB.(J)F";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The long is passed through unchanged; the float result comes straight back from
			// InvokeSingleMethod.
			__args [0] = new JniArgumentValue (sizeInBytes);
			return _members.StaticMethods.InvokeSingleMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse.internal.utils']/class[@name='PhotoMetadataUtils']/method[@name='isAcceptable' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.welvozo.matisse.internal.entity.Item']]"
		[global::Android.Runtime.Register ("isAcceptable", "(Landroid/content/Context;Lcom/welvozo/matisse/internal/entity/Item;)Lcom/welvozo/matisse/internal/entity/IncapableCause;", "")]
		public static unsafe global::Welvozo.MatisseLib.Internals.Entities.IncapableCause IsAcceptable (global::Android.Content.Context context, global::Welvozo.MatisseLib.Internals.Entities.Item item)
		{
			const string __id = "isAcceptable.(Landroid/content/Context;Lcom/welvozo/matisse/internal/entity/Item;)Lcom/welvozo/matisse/internal/entity/IncapableCause;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((object) context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// Item is already a typed wrapper, so its Handle is read without the cast used for the
			// framework parameters.
			__args [1] = new JniArgumentValue ((object) item == null ? IntPtr.Zero : item.Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// The IncapableCause result is wrapped like the Point results above and passed to the
			// caller as Java returned it, including null.
			var __rsval = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Internals.Entities.IncapableCause> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			 GC.KeepAlive (context);
			 GC.KeepAlive (item);
			return __rsval;
		}

	}
}
