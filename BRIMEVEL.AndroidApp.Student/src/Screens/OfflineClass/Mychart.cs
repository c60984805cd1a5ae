/*
 * Managed subclass of the charting library's Entry, registered for Java as
 * com/github/mikephil/charting/data/Mychart. It adds a Label and a read-only Value, and its JNI
 * member overrides return the base values.
 */
using System;
using Android.Runtime;

namespace BRIMEVEL.AndroidApp.Student.Screens.OfflineClass
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.github.mikephil.charting.data']/class[@name='Entry']"
	[global::Android.Runtime.Register("com/github/mikephil/charting/data/Mychart", DoNotGenerateAcw=false)]
	public class Mychart : global::MikePhil.Charting.Data.Entry
	{

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return base.JniPeerMembers; }
		}

		public virtual string Label
		{
			get;
			set;
		}

		/// <summary>
		/// Get-only with no initializer or constructor here, so it reads 0 unless a subclass
		/// overrides it.
		/// </summary>
		public virtual float Value
		{
			get;
		}

		protected override IntPtr ThresholdClass {
			get { return base.ThresholdClass; }
		}

		protected override global::System.Type ThresholdType {
			get { return base.ThresholdType; }
		}
	}
}
