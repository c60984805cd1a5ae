/*
 * Wraps a Java builder object that collects media-selection settings through a chain of calls.
 * Each setter sends its single value, or its pair of values, to the Java instance method of the
 * same name, then wraps the SelectionCreator that Java returns so the next call can follow.
 * ForResult is the only bound method that returns nothing, so it closes a chain. Object arguments
 * go as JNI handles, with null sent as a zero handle, and are kept reachable until Java returns.
 * Primitive values are passed unchanged, with no range checks on the managed side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Welvozo.MatisseLib {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']"
	[global::Android.Runtime.Register ("com/welvozo/matisse/SelectionCreator", DoNotGenerateAcw=true)]
	public sealed class SelectionCreator : global::Java.Lang.Object {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='restrictOrientation' and count(parameter)=1 and parameter[1][@type='android.content.pm.ScreenOrientation']]"
		public Welvozo.MatisseLib.SelectionCreator RestrictOrientation (global::Android.Content.PM.ScreenOrientation orientation)
		{
			// Overload taking the Android enum: it casts to the underlying int and forwards to the
			// int overload. For example, ScreenOrientation.Portrait has the value 1, so this sends
			// 1 to Java.
			return RestrictOrientation ((int) orientation);
		}

		/// <summary>
		/// Internal accessor for the JNI handle of the resolved Java class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the Java.Lang.Object base this type's member table, which the instance calls below
		/// depend on.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Reports the resolved Java class that the base compares against when it dispatches
		/// instance calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// The managed type paired with ThresholdClass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// The only constructor wraps an existing Java reference, so managed code gets a
		/// SelectionCreator only as a result of a Java call, such as the return value of each
		/// setter.
		/// </summary>
		internal SelectionCreator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Member table shared by all instances; it caches the method ID for each key the first
		/// time that key is used.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/SelectionCreator", typeof (SelectionCreator));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='addFilter' and count(parameter)=1 and parameter[1][@type='com.welvozo.matisse.filter.Filter']]"
		[global::Android.Runtime.Register ("addFilter", "(Lcom/welvozo/matisse/filter/Filter;)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator AddFilter (Welvozo.MatisseLib.Filters.Filter filter)
		{
			// The key must match the Java method's name and JNI signature exactly, including the
			// full return type.
			const string __id = "addFilter.(Lcom/welvozo/matisse/filter/Filter;)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null filter is sent as a zero handle, which Java receives as null.
			__args [0] = new JniArgumentValue ((object) filter == null ? IntPtr.Zero : ((global::Java.Lang.Object) filter).Handle);
			// Instance call on the Java object behind this, dispatched through that object's own
			// class.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// The returned local reference is given to the wrapper, and the chain continues on
			// whatever object Java returned.
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Placed after the call so the filter's handle stays valid for the whole of the Java
			// call.
			GC.KeepAlive (filter);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='autoHideToolbarOnSingleTap' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("autoHideToolbarOnSingleTap", "(Z)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator AutoHideToolbarOnSingleTap (bool enable)
		{
			// The bool is sent as a JNI boolean; there is no object argument, so there is no null
			// check or KeepAlive.
			const string __id = "autoHideToolbarOnSingleTap.(Z)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enable);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// Returns the wrapped result directly, because no argument needs to be kept alive past
			// the call.
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='capture' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("capture", "(Z)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator Capture (bool enable)
		{
			// Same shape as AutoHideToolbarOnSingleTap: the flag is passed unchanged and the
			// returned builder is wrapped.
			const string __id = "capture.(Z)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enable);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='captureStrategy' and count(parameter)=1 and parameter[1][@type='com.welvozo.matisse.internal.entity.CaptureStrategy']]"
		[global::Android.Runtime.Register ("captureStrategy", "(Lcom/welvozo/matisse/internal/entity/CaptureStrategy;)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator CaptureStrategy (Welvozo.MatisseLib.Internals.Entities.CaptureStrategy captureStrategy)
		{
			const string __id = "captureStrategy.(Lcom/welvozo/matisse/internal/entity/CaptureStrategy;)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null strategy is forwarded as a zero handle; what Java does with it is up to the
			// Java method.
			__args [0] = new JniArgumentValue ((object) captureStrategy == null ? IntPtr.Zero : ((global::Java.Lang.Object) captureStrategy).Handle);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the strategy wrapper alive until after the call, as AddFilter does with its
			// filter.
			GC.KeepAlive (captureStrategy);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='countable' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("countable", "(Z)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator Countable (bool countable)
		{
			// The parameter shares its name with the method; only the bool value is sent to Java.
			const string __id = "countable.(Z)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (countable);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='forResult' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("forResult", "(I)V", "")]
		public unsafe void ForResult (int requestCode)
		{
			// Terminal call in a chain: the Java method returns void, so nothing is wrapped or
			// returned.
			const string __id = "forResult.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (requestCode);
			// requestCode is passed unchanged, and any negative or duplicate value is left to Java
			// to handle.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='gridExpectedSize' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("gridExpectedSize", "(I)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator GridExpectedSize (int size)
		{
			// Any int, including zero or a negative number, is sent as is; the managed code does
			// no range check.
			const string __id = "gridExpectedSize.(I)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (size);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='imageEngine' and count(parameter)=1 and parameter[1][@type='com.welvozo.matisse.engine.ImageEngine']]"
		[global::Android.Runtime.Register ("imageEngine", "(Lcom/welvozo/matisse/engine/ImageEngine;)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator ImageEngine (Welvozo.MatisseLib.Engines.IImageEngine imageEngine)
		{
			// The interface is cast to Java.Lang.Object to reach its handle, so an implementation
			// that does not derive from Java.Lang.Object throws InvalidCastException here.
			const string __id = "imageEngine.(Lcom/welvozo/matisse/engine/ImageEngine;)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Null is checked before the cast, so a null engine is sent as a zero handle instead
			// of throwing.
			__args [0] = new JniArgumentValue (imageEngine == null ? IntPtr.Zero : ((global::Java.Lang.Object) imageEngine).Handle);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (imageEngine);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='maxOriginalSize' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("maxOriginalSize", "(I)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator MaxOriginalSize (int size)
		{
			// The size is forwarded unchanged, with no unit conversion or bounds check on this
			// side.
			const string __id = "maxOriginalSize.(I)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (size);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='maxSelectable' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("maxSelectable", "(I)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator MaxSelectable (int maxSelectable)
		{
			// Forwarded unchanged, with no check against zero, negative values or
			// MaxSelectablePerMediaType.
			const string __id = "maxSelectable.(I)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (maxSelectable);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='maxSelectablePerMediaType' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("maxSelectablePerMediaType", "(II)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator MaxSelectablePerMediaType (int maxImageSelectable, int maxVideoSelectable)
		{
			// Sends two ints in a fixed order: images first, videos second. Swapping them in the
			// array would swap the limits on the Java side.
			const string __id = "maxSelectablePerMediaType.(II)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (maxImageSelectable);
			__args [1] = new JniArgumentValue (maxVideoSelectable);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='originalEnable' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("originalEnable", "(Z)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator OriginalEnable (bool enable)
		{
			// The flag is sent as a JNI boolean and the returned builder is wrapped for chaining.
			const string __id = "originalEnable.(Z)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enable);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='restrictOrientation' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("restrictOrientation", "(I)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator RestrictOrientation (int orientation)
		{
			// Receives the raw int, either directly or from the enum overload above; the value is
			// not checked against the enum's members.
			const string __id = "restrictOrientation.(I)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (orientation);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='setOnCheckedListener' and count(parameter)=1 and parameter[1][@type='com.welvozo.matisse.listener.OnCheckedListener']]"
		[global::Android.Runtime.Register ("setOnCheckedListener", "(Lcom/welvozo/matisse/listener/OnCheckedListener;)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator SetOnCheckedListener (Welvozo.MatisseLib.Listeners.IOnCheckedListener listener)
		{
			// As with ImageEngine, a non-null listener must derive from Java.Lang.Object or the
			// cast throws InvalidCastException.
			const string __id = "setOnCheckedListener.(Lcom/welvozo/matisse/listener/OnCheckedListener;)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Kept alive only until the call returns; holding the listener for later callbacks is
			// up to the Java side.
			GC.KeepAlive (listener);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='setOnSelectedListener' and count(parameter)=1 and parameter[1][@type='com.welvozo.matisse.listener.OnSelectedListener']]"
		[global::Android.Runtime.Register ("setOnSelectedListener", "(Lcom/welvozo/matisse/listener/OnSelectedListener;)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator SetOnSelectedListener (Welvozo.MatisseLib.Listeners.IOnSelectedListener listener)
		{
			// Null is sent as a zero handle, and the same cast rule as SetOnCheckedListener
			// applies to non-null listeners.
			const string __id = "setOnSelectedListener.(Lcom/welvozo/matisse/listener/OnSelectedListener;)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			var __rsval = global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (listener);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='showSingleMediaType' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("showSingleMediaType", "(Z)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator ShowSingleMediaType (bool showSingleMediaType)
		{
			// The single bool is sent as a JNI boolean with no other processing.
			const string __id = "showSingleMediaType.(Z)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (showSingleMediaType);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='spanCount' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("spanCount", "(I)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator SpanCount (int spanCount)
		{
			// Any int is forwarded, including zero; the managed code does no check.
			const string __id = "spanCount.(I)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (spanCount);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='theme' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("theme", "(I)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator Theme (int themeId)
		{
			// themeId is passed as a plain int, with no check that it names an existing resource.
			const string __id = "theme.(I)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (themeId);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.welvozo.matisse']/class[@name='SelectionCreator']/method[@name='thumbnailScale' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("thumbnailScale", "(F)Lcom/welvozo/matisse/SelectionCreator;", "")]
		public unsafe Welvozo.MatisseLib.SelectionCreator ThumbnailScale (float scale)
		{
			// The float is passed unchanged, so any value, including zero, a negative number or
			// NaN, reaches Java as given.
			const string __id = "thumbnailScale.(F)Lcom/welvozo/matisse/SelectionCreator;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (scale);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.SelectionCreator> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
