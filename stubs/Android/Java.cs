// Stands in for the Android platform: the Java.* types of Mono.Android (Java.Lang, Java.Util, Java.IO) that the app uses.
// Java.Lang holds only Object, String and ICharSequence and Java.Util only Locale, so `using System;` beside them stays unambiguous.
using System;

namespace Java.Lang
{
    /// <summary>Base of all platform objects. Can wrap a plain .NET value (strings and boxed ints) as Xamarin does.</summary>
    public class Object : IDisposable
    {
        internal object Value;
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        internal Object(object value) { Value = value; }
        /// <summary>
        /// Always zero, since the constructor that takes a handle ignores it; in Xamarin this is
        /// the JNI reference of the object's Java peer.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public bool IsDisposed { get; private set; }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { IsDisposed = true; }
        public override string ToString() => Value?.ToString() ?? base.ToString();
        public override bool Equals(object obj) => Value != null && obj is Object o ? Equals(Value, o.Value) : base.Equals(obj);
        public override int GetHashCode() => Value?.GetHashCode() ?? base.GetHashCode();
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Object(value);
        public static explicit operator int(Object value) => Convert.ToInt32(value.Value);
        public static explicit operator string(Object value) => value?.ToString();
        public static Object FromValue(object value) => value == null ? null : value as Object ?? new Object(value);
        public object ToValue() => Value ?? this;
    }

    public interface ICharSequence
    {
        int Length();
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) : base(value ?? string.Empty) { }
        public int Length() => ((string)Value).Length;
    }
}

namespace Java.Lang.Annotation
{
    public interface IAnnotation { }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo _culture;
        Locale(System.Globalization.CultureInfo culture) { _culture = culture; }
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);
        public string Language => _culture.TwoLetterISOLanguageName == "iv" ? "en" : _culture.TwoLetterISOLanguageName;
        public string Country
        {
            get
            {
                var parts = _culture.Name.Split('-');
                return parts.Length > 1 ? parts[parts.Length - 1] : string.Empty;
            }
        }
        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        internal static File Dir(string path) { System.IO.Directory.CreateDirectory(path); return new File(path); }
        public string AbsolutePath { get; }
        /// <summary>
        /// Path is the same as AbsolutePath here, whereas Java's File.getPath returns the path as
        /// it was given, which may be relative.
        /// </summary>
        public string Path => AbsolutePath;
        public override string ToString() => AbsolutePath;
    }
}
