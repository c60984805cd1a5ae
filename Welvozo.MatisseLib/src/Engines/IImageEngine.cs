/*
 * Wraps a Java object that implements the image-loading engine interface so managed code can call
 * it, and lets a managed implementation of that interface be reached from Java. Managed calls go
 * through the invoker's public methods: each looks up a method ID on the wrapped object's class,
 * packs its arguments into JValues and makes a JNI call. Java-to-managed calls enter through the
 * static n_ methods, which the Register connectors reach through the Get…Handler methods. Those n_
 * methods turn raw handles into managed wrappers and forward to the interface. The invoker keeps
 * one global reference to the object's class from construction until Dispose, and every method-ID
 * lookup uses it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using Android.Graphics;
using Android.Net;
using Android.Graphics.Drawables;

namespace Welvozo.MatisseLib.Engines
{
    /// <summary>
    /// Maps this interface to the Java type on the left and names IImageEngineInvoker as the
    /// wrapper to build when a Java object of that type arrives without a managed peer; the empty
    /// middle argument means no signature applies at type level.
    /// </summary>
    [Register("com/welvozo/matisse/engine/ImageEngine", "", "Welvozo.MatisseLib.Engines.IImageEngineInvoker")]
    public interface IImageEngine : IJavaObject
    {
        /// <summary>
        /// The JNI signature reads as Context, int, int, ImageView, Uri returning void, so Java's
        /// two resize ints line up with resizeX and resizeY. The connector names the static handler
        /// getter on the invoker, followed by the assembly that holds it after the comma.
        /// </summary>
        [Register("loadGifImage", "(Landroid/content/Context;IILandroid/widget/ImageView;Landroid/net/Uri;)V", "GetLoadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_Handler:Welvozo.MatisseLib.Engines.IImageEngineInvoker, Welvozo.Matisse")]
        void LoadGifImage(Context context, int resizeX, int resizeY, ImageView imageView, Android.Net.Uri uri);

        /// <summary>
        /// Signature is Context, one int, Drawable, ImageView, Uri returning void: one resize value
        /// plus a placeholder drawable, unlike LoadGifImage's two ints.
        /// </summary>
        [Register("loadGifThumbnail", "(Landroid/content/Context;ILandroid/graphics/drawable/Drawable;Landroid/widget/ImageView;Landroid/net/Uri;)V", "GetLoadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_Handler:Welvozo.MatisseLib.Engines.IImageEngineInvoker, Welvozo.Matisse")]
        void LoadGifThumbnail(Context context, int resize, Drawable placeholder, ImageView imageView, Android.Net.Uri uri);

        /// <summary>
        /// Same five-argument shape as loadGifImage, with two int resize values before the view and
        /// Uri.
        /// </summary>
        [Register("loadImage", "(Landroid/content/Context;IILandroid/widget/ImageView;Landroid/net/Uri;)V", "GetLoadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_Handler:Welvozo.MatisseLib.Engines.IImageEngineInvoker, Welvozo.Matisse")]
        void LoadImage(Context context, int resizeX, int resizeY, ImageView imageView, Android.Net.Uri uri);

        /// <summary>
        /// Same shape as loadGifThumbnail, with a single int resize and a placeholder Drawable in
        /// third position.
        /// </summary>
        [Register("loadThumbnail", "(Landroid/content/Context;ILandroid/graphics/drawable/Drawable;Landroid/widget/ImageView;Landroid/net/Uri;)V", "GetLoadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_Handler:Welvozo.MatisseLib.Engines.IImageEngineInvoker, Welvozo.Matisse")]
        void LoadThumbnail(Context context, int resize, Drawable placeholder, ImageView imageView, Android.Net.Uri uri);

        /// <summary>
        /// "()Z" means no arguments and a Java boolean result, which maps to the managed bool.
        /// </summary>
        [Register("supportAnimatedGif", "()Z", "GetSupportAnimatedGifHandler:Welvozo.MatisseLib.Engines.IImageEngineInvoker, Welvozo.Matisse")]
        bool SupportAnimatedGif();

    }

    /// <summary>
    /// DoNotGenerateAcw stops a Java callable wrapper class being produced for this invoker,
    /// because the Java type already exists and the invoker only wraps instances of it.
    /// </summary>
    [global::Android.Runtime.Register ("com/welvozo/matisse/engine/ImageEngine", DoNotGenerateAcw=true)]
    internal class IImageEngineInvoker : global::Java.Lang.Object, global::Welvozo.MatisseLib.Engines.IImageEngine {
    
        /// <summary>
        /// Global reference to the concrete Java class of the wrapped object. The constructor sets
        /// it, method-ID lookups use it, and Dispose releases it and resets it to zero.
        /// </summary>
        IntPtr class_ref;
    
        /// <summary>
        /// Hides the base GetObject so callers get an IImageEngine for a raw handle; transfer
        /// decides whether the managed side takes over the JNI reference.
        /// </summary>
        public static new IImageEngine GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<Welvozo.MatisseLib.Engines.IImageEngine> (handle, transfer);
        }
    
        /// <summary>
        /// Runs inside the base-constructor argument list, so a handle whose object does not
        /// implement the Java interface is rejected with InvalidCastException before any wrapper
        /// state exists.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            // java_class_ref is the interface class from the peer members, so this accepts any
            // Java class implementing the interface, not one exact class.
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "com.welvozo.matisse.engine.ImageEngine"));
            return handle;
        }
    
        /// <summary>
        /// Releases the class reference before base.Dispose so the invoker's own JNI reference is
        /// gone before the base class tears down the object handle.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            // The zero check and reset make a second Dispose a no-op for class_ref instead of
            // deleting the same global reference twice.
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }
    
        /// <summary>
        /// Validate has already run on the handle by the time this body executes, so Handle is
        /// known to implement the interface.
        /// </summary>
        public IImageEngineInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass yields the runtime class of the object, such as a concrete engine
            // implementation, not the interface. Method IDs found on it therefore resolve to that
            // class's overrides.
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            // A local reference is only valid during the current JNI call, so it is promoted to a
            // global reference that can be kept in class_ref across calls.
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            // Deleting the local reference right away keeps each wrapper creation from using up a
            // slot in the thread's limited local-reference table.
            JNIEnv.DeleteLocalRef (local_ref);
        }
    
        /// <summary>
        /// Caches the wrapped callback so CreateDelegate runs only on the first request, and later
        /// requests return the same delegate.
        /// </summary>
        static Delegate cb_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_;
        #pragma warning disable 0169
        /// <summary>
        /// Named in the loadGifImage connector; the runtime calls it to get the native entry point
        /// for Java calls into a managed implementation.
        /// </summary>
        static Delegate GetLoadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_Handler ()
        {
            if (cb_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ == null)
                cb_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, IntPtr, IntPtr>) n_LoadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_);
            return cb_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_;
        }
    
        /// <summary>
        /// Parameter order follows the JNI signature after the env and receiver: context handle,
        /// resizeX, resizeY, view handle, Uri handle. The two ints arrive as plain values and need
        /// no conversion.
        /// </summary>
        static void n_LoadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int resizeX, int resizeY, IntPtr native_imageView, IntPtr native_uri)
        {
            // DoNotTransfer leaves the JNI references owned by the Java caller, so these wrappers
            // must not release them. The receiver lookup also passes jnienv.
            global::Welvozo.MatisseLib.Engines.IImageEngine __this = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Engines.IImageEngine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            global::Android.Widget.ImageView imageView = global::Java.Lang.Object.GetObject<global::Android.Widget.ImageView> (native_imageView, JniHandleOwnership.DoNotTransfer);
            global::Android.Net.Uri uri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_uri, JniHandleOwnership.DoNotTransfer);
            __this.LoadGifImage (context, resizeX, resizeY, imageView, uri);
        }
    #pragma warning restore 0169
    
        /// <summary>
        /// Per-instance method ID cache; zero means not yet looked up, so the first LoadGifImage
        /// call pays for GetMethodID.
        /// </summary>
        IntPtr id_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_;
        /// <summary>
        /// Makes the Java call for a managed caller. The arguments travel to Java in the same order
        /// as the managed parameters.
        /// </summary>
        public unsafe void LoadGifImage (global::Android.Content.Context context, int resizeX, int resizeY, global::Android.Widget.ImageView imageView, global::Android.Net.Uri uri)
        {
            if (id_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ == IntPtr.Zero)
                id_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ = JNIEnv.GetMethodID (class_ref, "loadGifImage", "(Landroid/content/Context;IILandroid/widget/ImageView;Landroid/net/Uri;)V");
            // Five slots, one for each parameter in the JNI signature. stackalloc keeps the buffer
            // on the stack, which is why the method is unsafe.
            JValue* __args = stackalloc JValue [5];
            // A null managed argument becomes IntPtr.Zero, which Java receives as null. The cast
            // to Java.Lang.Object reaches Handle on the wrapper.
            __args [0] = new JValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [1] = new JValue (resizeX);
            __args [2] = new JValue (resizeY);
            __args [3] = new JValue (imageView == null ? IntPtr.Zero : ((global::Java.Lang.Object) imageView).Handle);
            __args [4] = new JValue (uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            // Calls through the Java object's handle with the cached ID, so Java's own dispatch
            // picks the implementation.
            JNIEnv.CallVoidMethod  (Handle, id_loadGifImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_, __args);
        }
    
        static Delegate cb_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_;
        #pragma warning disable 0169
        /// <summary>
        /// Lazily builds and caches the native callback for loadGifThumbnail; its Action signature
        /// has one int, in fourth position, instead of two.
        /// </summary>
        static Delegate GetLoadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_Handler ()
        {
            if (cb_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ == null)
                cb_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr, IntPtr, IntPtr>) n_LoadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_);
            return cb_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_;
        }
    
        /// <summary>
        /// The single resize int sits between the context handle and the placeholder handle,
        /// matching "ILandroid/graphics/drawable/Drawable;" in the signature.
        /// </summary>
        static void n_LoadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int resize, IntPtr native_placeholder, IntPtr native_imageView, IntPtr native_uri)
        {
            global::Welvozo.MatisseLib.Engines.IImageEngine __this = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Engines.IImageEngine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            global::Android.Graphics.Drawables.Drawable placeholder = global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (native_placeholder, JniHandleOwnership.DoNotTransfer);
            global::Android.Widget.ImageView imageView = global::Java.Lang.Object.GetObject<global::Android.Widget.ImageView> (native_imageView, JniHandleOwnership.DoNotTransfer);
            global::Android.Net.Uri uri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_uri, JniHandleOwnership.DoNotTransfer);
            __this.LoadGifThumbnail (context, resize, placeholder, imageView, uri);
        }
    #pragma warning restore 0169
    
        IntPtr id_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_;
        /// <summary>
        /// Fills slots in signature order: context, resize, placeholder, view, Uri. A null
        /// placeholder is passed to Java as null.
        /// </summary>
        public unsafe void LoadGifThumbnail (global::Android.Content.Context context, int resize, global::Android.Graphics.Drawables.Drawable placeholder, global::Android.Widget.ImageView imageView, global::Android.Net.Uri uri)
        {
            if (id_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ == IntPtr.Zero)
                id_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ = JNIEnv.GetMethodID (class_ref, "loadGifThumbnail", "(Landroid/content/Context;ILandroid/graphics/drawable/Drawable;Landroid/widget/ImageView;Landroid/net/Uri;)V");
            JValue* __args = stackalloc JValue [5];
            __args [0] = new JValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [1] = new JValue (resize);
            __args [2] = new JValue (placeholder == null ? IntPtr.Zero : ((global::Java.Lang.Object) placeholder).Handle);
            __args [3] = new JValue (imageView == null ? IntPtr.Zero : ((global::Java.Lang.Object) imageView).Handle);
            __args [4] = new JValue (uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            JNIEnv.CallVoidMethod  (Handle, id_loadGifThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_, __args);
        }
    
        static Delegate cb_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_;
        #pragma warning disable 0169
        /// <summary>
        /// Same lazy caching as the other handler getters; it is named in the loadImage connector
        /// on the interface.
        /// </summary>
        static Delegate GetLoadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_Handler ()
        {
            if (cb_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ == null)
                cb_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, IntPtr, IntPtr>) n_LoadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_);
            return cb_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_;
        }
    
        /// <summary>
        /// Unpacks the handles the same way as the GIF image callback, with DoNotTransfer, then
        /// calls the managed LoadImage.
        /// </summary>
        static void n_LoadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int resizeX, int resizeY, IntPtr native_imageView, IntPtr native_uri)
        {
            global::Welvozo.MatisseLib.Engines.IImageEngine __this = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Engines.IImageEngine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            global::Android.Widget.ImageView imageView = global::Java.Lang.Object.GetObject<global::Android.Widget.ImageView> (native_imageView, JniHandleOwnership.DoNotTransfer);
            global::Android.Net.Uri uri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_uri, JniHandleOwnership.DoNotTransfer);
            __this.LoadImage (context, resizeX, resizeY, imageView, uri);
        }
    #pragma warning restore 0169
    
        IntPtr id_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_;
        /// <summary>
        /// Packing and call mirror LoadGifImage; only the Java method name used for the ID lookup
        /// differs.
        /// </summary>
        public unsafe void LoadImage (global::Android.Content.Context context, int resizeX, int resizeY, global::Android.Widget.ImageView imageView, global::Android.Net.Uri uri)
        {
            if (id_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ == IntPtr.Zero)
                id_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_ = JNIEnv.GetMethodID (class_ref, "loadImage", "(Landroid/content/Context;IILandroid/widget/ImageView;Landroid/net/Uri;)V");
            JValue* __args = stackalloc JValue [5];
            __args [0] = new JValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [1] = new JValue (resizeX);
            __args [2] = new JValue (resizeY);
            __args [3] = new JValue (imageView == null ? IntPtr.Zero : ((global::Java.Lang.Object) imageView).Handle);
            __args [4] = new JValue (uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            JNIEnv.CallVoidMethod  (Handle, id_loadImage_Landroid_content_Context_IILandroid_widget_ImageView_Landroid_net_Uri_, __args);
        }
    
        static Delegate cb_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_;
        #pragma warning disable 0169
        /// <summary>
        /// Handler getter for loadThumbnail, named in its connector; the delegate is created once
        /// and then reused.
        /// </summary>
        static Delegate GetLoadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_Handler ()
        {
            if (cb_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ == null)
                cb_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr, IntPtr, IntPtr>) n_LoadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_);
            return cb_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_;
        }
    
        /// <summary>
        /// Converts four object handles to wrappers without taking ownership; resize is passed
        /// through as an int.
        /// </summary>
        static void n_LoadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int resize, IntPtr native_placeholder, IntPtr native_imageView, IntPtr native_uri)
        {
            global::Welvozo.MatisseLib.Engines.IImageEngine __this = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Engines.IImageEngine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            global::Android.Graphics.Drawables.Drawable placeholder = global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (native_placeholder, JniHandleOwnership.DoNotTransfer);
            global::Android.Widget.ImageView imageView = global::Java.Lang.Object.GetObject<global::Android.Widget.ImageView> (native_imageView, JniHandleOwnership.DoNotTransfer);
            global::Android.Net.Uri uri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_uri, JniHandleOwnership.DoNotTransfer);
            __this.LoadThumbnail (context, resize, placeholder, imageView, uri);
        }
    #pragma warning restore 0169
    
        IntPtr id_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_;
        /// <summary>
        /// Slot order matches the signature: context, resize, placeholder, view, Uri.
        /// </summary>
        public unsafe void LoadThumbnail (global::Android.Content.Context context, int resize, global::Android.Graphics.Drawables.Drawable placeholder, global::Android.Widget.ImageView imageView, global::Android.Net.Uri uri)
        {
            if (id_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ == IntPtr.Zero)
                id_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_ = JNIEnv.GetMethodID (class_ref, "loadThumbnail", "(Landroid/content/Context;ILandroid/graphics/drawable/Drawable;Landroid/widget/ImageView;Landroid/net/Uri;)V");
            JValue* __args = stackalloc JValue [5];
            __args [0] = new JValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [1] = new JValue (resize);
            __args [2] = new JValue (placeholder == null ? IntPtr.Zero : ((global::Java.Lang.Object) placeholder).Handle);
            __args [3] = new JValue (imageView == null ? IntPtr.Zero : ((global::Java.Lang.Object) imageView).Handle);
            __args [4] = new JValue (uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            JNIEnv.CallVoidMethod  (Handle, id_loadThumbnail_Landroid_content_Context_ILandroid_graphics_drawable_Drawable_Landroid_widget_ImageView_Landroid_net_Uri_, __args);
        }
    
        /// <summary>
        /// Cached callback for the boolean query; a Func is used because this method returns a
        /// value.
        /// </summary>
        static Delegate cb_supportAnimatedGif;
        static Delegate GetSupportAnimatedGifHandler ()
        {
            if (cb_supportAnimatedGif == null)
                cb_supportAnimatedGif = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_SupportAnimatedGif);
            return cb_supportAnimatedGif;
        }
    
        /// <summary>
        /// Only the receiver needs unwrapping, because "()Z" takes no arguments. The managed bool
        /// becomes Java's boolean result.
        /// </summary>
        static bool n_SupportAnimatedGif (IntPtr jnienv, IntPtr native__this)
        {
            global::Welvozo.MatisseLib.Engines.IImageEngine __this = global::Java.Lang.Object.GetObject<global::Welvozo.MatisseLib.Engines.IImageEngine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.SupportAnimatedGif ();
        }
    
        IntPtr id_supportAnimatedGif;
        /// <summary>
        /// No argument array is built; CallBooleanMethod is used because the signature's return
        /// type is Z.
        /// </summary>
        public unsafe bool SupportAnimatedGif ()
        {
            if (id_supportAnimatedGif == IntPtr.Zero)
                id_supportAnimatedGif = JNIEnv.GetMethodID (class_ref, "supportAnimatedGif", "()Z");
            // The ID was looked up on class_ref, the object's concrete class, so the call reaches
            // that class's implementation.
            return JNIEnv.CallBooleanMethod (Handle, id_supportAnimatedGif);
        }
    
        /// <summary>
        /// Handle of the Java interface class held by _members; Validate uses it for the instance
        /// check.
        /// </summary>
        static IntPtr java_class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Gives the base class the static peer members shared by every invoker instance.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Exposes class_ref, the wrapped object's concrete class, as the threshold class.
        /// </summary>
        protected override System.IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// The managed peer type registered in _members, which is IImageEngineInvoker.
        /// </summary>
        protected override System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }
    
        /// <summary>
        /// Built once per type from the Java interface name and this invoker type; java_class_ref,
        /// JniPeerMembers and ThresholdType all read from it.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/welvozo/matisse/engine/ImageEngine", typeof (IImageEngineInvoker));
    }
}
