// The stand-in's own files name the layout attributes as IAttributeSet wherever they are (Android keeps it in Android.Util).
global using IAttributeSet = Android.Util.IAttributeSet;
