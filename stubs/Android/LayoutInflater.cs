// Stands in for the Android platform: Android.Views.LayoutInflater, which builds the view tree from the app's own layout XML.
//
// Contract: Inflate(layoutId, ...) reads the file ResourceTable.Current.LayoutPath(layoutId) (see Resources.cs for the table).
//  * Element name -> view class: a bare name is Android.Widget.X, Android.Views.X or Android.Webkit.X, else the class whose
//    [Register("X")] names it; a dotted name is the class of that full name, compared without case ("com." may be dropped:
//    com.google.android.material.tabs.TabLayout -> Google.Android.Material.Tabs.TabLayout); failing that, the one View class of
//    that simple name. Made with its (Context, IAttributeSet) constructor, else (Context). An unknown element fails loudly.
//  * <fragment android:name|class="Full.Type"> creates that fragment in the activity's SupportFragmentManager with the element's
//    id and takes its view; <include layout="@layout/x"/> and a <merge> root are handled as Android does.
//  * Attributes applied: id ("@+id/name" -> Resource.Id.name, unknown fails), layout_width/height, text, hint, visibility,
//    enabled, checked, orientation, tag, contentDescription, src, background, textColor. Then ViewInflated is raised with the
//    view and its attributes (MvvmCross's binding inflater reads its own attributes there).
//  * LayoutInflater.From(context), Activity.LayoutInflater, Fragment.LayoutInflater and View.Inflate all take the inflater from
//    context.GetSystemService(Context.LayoutInflaterService): a context (activity) that overrides GetSystemService to hand out its
//    own inflater (with a ViewInflated handler, or a subclass) gets it used for every layout inflated in it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly object TypesLock = new object();
        static Dictionary<string, Type> _typesByName;
        static int _assemblyCount;

        public LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        /// <summary>Raised for each view made from a layout element, after its attributes are applied and before it joins its parent.</summary>
        public event EventHandler<ViewInflatedEventArgs> ViewInflated;

        /// <summary>As Android: the context's layout_inflater service, so a context may hand out its own inflater.</summary>
        public static LayoutInflater From(Context context) => (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var table = ResourceTable.Current;
            var element = XDocument.Load(table.LayoutPath(resource)).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root, table);
                return root;
            }
            var view = CreateFromElement(element, root, table);
            if (view is ViewGroup group) InflateChildren(element, group, table);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        void InflateChildren(XElement parentElement, ViewGroup parent, ResourceTable table)
        {
            foreach (var element in parentElement.Elements())
            {
                var name = element.Name.LocalName;
                // A requestFocus element is skipped, so nothing takes focus from it; Android
                // instead has its parent take focus once inflation ends.
                if (name == "requestFocus") continue;
                if (name == "include")
                {
                    var layout = (string)element.Attribute("layout") ?? throw new InvalidOperationException("<include> without layout");
                    var layoutId = table.Id("layout", layout.Substring(layout.IndexOf('/') + 1));
                    var includedRoot = XDocument.Load(table.LayoutPath(layoutId)).Root;
                    if (includedRoot.Name.LocalName == "merge")
                    {
                        InflateChildren(includedRoot, parent, table);
                        continue;
                    }
                    var included = Inflate(layoutId, parent, false);
                    // Only id and visibility are copied from the include tag; Android also lets
                    // layout_* attributes on the tag override the included root's layout
                    // parameters, which are ignored here.
                    var id = (string)element.Attribute(AndroidNs + "id");
                    if (id != null) included.Id = ParseId(id, table);
                    var visibility = (string)element.Attribute(AndroidNs + "visibility");
                    if (visibility != null) included.Visibility = ParseVisibility(visibility);
                    parent.AddView(included);
                    continue;
                }
                var view = CreateFromElement(element, parent, table);
                if (view is ViewGroup group && name != "fragment") InflateChildren(element, group, table);
                parent.AddView(view);
            }
        }

        View CreateFromElement(XElement element, ViewGroup parent, ResourceTable table)
        {
            var attrs = new XmlAttributeSet(element);
            var name = element.Name.LocalName;
            View view;
            if (name == "fragment" || name == "androidx.fragment.app.FragmentContainerView" && element.Attribute(AndroidNs + "name") != null)
            {
                var className = (string)element.Attribute(AndroidNs + "name") ?? (string)element.Attribute("class");
                var activity = Context as AndroidX.Fragment.App.FragmentActivity
                    ?? throw new InvalidOperationException($"<fragment {className}> needs a FragmentActivity context");
                // Only android:id is accepted; Android also takes android:tag, or the id of the
                // parent container, to identify the fragment.
                var idText = (string)element.Attribute(AndroidNs + "id") ?? throw new InvalidOperationException($"<fragment {className}> needs an android:id");
                var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(ResolveType(className, typeof(AndroidX.Fragment.App.Fragment)));
                view = activity.SupportFragmentManager.InflateFragment(fragment, ParseId(idText, table), parent);
            }
            else
            {
                var type = ResolveType(name, typeof(View));
                var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                view = withAttrs != null
                    ? (View)withAttrs.Invoke(new object[] { Context, attrs })
                    : (View)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Context }, null);
            }
            Apply(view, attrs, table, parent);
            ViewInflated?.Invoke(this, new ViewInflatedEventArgs(view, attrs, parent));
            return view;
        }

        void Apply(View view, XmlAttributeSet attrs, ResourceTable table, ViewGroup parent)
        {
            // A missing layout_width or layout_height falls back to wrap_content, whereas Android
            // throws for a missing one when it builds layout parameters from the attributes.
            int width = ViewGroup.LayoutParams.WrapContent, height = ViewGroup.LayoutParams.WrapContent;
            var density = view.Resources.DisplayMetrics.Density;
            foreach (var attr in attrs.Attributes.Where(a => a.Name.Namespace == AndroidNs))
            {
                var value = attr.Value;
                switch (attr.Name.LocalName)
                {
                    case "id": view.Id = ParseId(value, table); break;
                    case "layout_width": width = ResourceTable.Dimension(value, density); break;
                    case "layout_height": height = ResourceTable.Dimension(value, density); break;
                    case "text" when view is TextView text: text.Text = table.Text(value); break;
                    case "hint" when view is TextView text: text.Hint = table.Text(value); break;
                    case "textColor" when view is TextView text && !value.StartsWith("@drawable", StringComparison.Ordinal): text.SetTextColor(new Color(table.ParseColor(value))); break;
                    case "visibility": view.Visibility = ParseVisibility(value); break;
                    case "enabled": view.Enabled = value == "true"; break;
                    case "checked" when view is CompoundButton button: button.Checked = value == "true"; break;
                    case "orientation" when view is LinearLayout linear: linear.Orientation = value == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal; break;
                    case "tag": view.Tag = new Java.Lang.String(table.Text(value)); break;
                    case "contentDescription": view.ContentDescription = table.Text(value); break;
                    case "src" when view is ImageView image: image.SetImageResource(ResourceId(value, table)); break;
                    case "background":
                        if (value.StartsWith("#", StringComparison.Ordinal) || value.StartsWith("@color/", StringComparison.Ordinal) || value.StartsWith("@android:color/", StringComparison.Ordinal))
                            view.SetBackgroundColor(new Color(table.ParseColor(value)));
                        else view.SetBackgroundResource(ResourceId(value, table));
                        break;
                }
            }
            // Layout parameters come only from width and height, as LinearLayout or margin
            // parameters, and a view inflated with no parent still gets them; Android asks the
            // parent to generate its own kind, reads margins, weight and gravity, and sets none
            // when there is no root.
            view.LayoutParameters = parent is LinearLayout ? new LinearLayout.LayoutParams(width, height) : new ViewGroup.MarginLayoutParams(width, height);
        }

        static ViewStates ParseVisibility(string value) => value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        static int ParseId(string value, ResourceTable table)
        {
            var slash = value.IndexOf('/');
            if (!value.StartsWith("@", StringComparison.Ordinal) || slash < 0) throw new InvalidOperationException($"Bad android:id \"{value}\"");
            // Platform ids such as @android:id/list, which Android resolves from its own
            // resources, throw here.
            if (value.StartsWith("@android:", StringComparison.Ordinal)) throw new InvalidOperationException($"android:id \"{value}\" (a platform id) is not known to the stand-in");
            return table.Id("id", value.Substring(slash + 1));
        }

        static int ResourceId(string value, ResourceTable table)
        {
            var slash = value.IndexOf('/');
            if (!value.StartsWith("@", StringComparison.Ordinal) || slash < 0) throw new InvalidOperationException($"Bad resource reference \"{value}\"");
            return table.Identifier(value.Substring(1, slash - 1).TrimStart('+'), value.Substring(slash + 1));
        }

        /// <summary>The class an element (or a fragment's class attribute) names; see the file comment.</summary>
        public static Type ResolveType(string name, Type baseType)
        {
            var candidates = name.Contains('.')
                ? new[] { name.ToLowerInvariant(), name.StartsWith("com.", StringComparison.OrdinalIgnoreCase) ? name.Substring(4).ToLowerInvariant() : null }
                : new[] { "android.widget." + name.ToLowerInvariant(), "android.views." + name.ToLowerInvariant(), "android.webkit." + name.ToLowerInvariant(), "register:" + name };
            for (var attempt = 0; attempt < 2; attempt++)
            {
                var types = Types(attempt == 1);
                foreach (var key in candidates.Where(c => c != null))
                    if (types.TryGetValue(key, out var type) && baseType.IsAssignableFrom(type)) return type;
                var simple = name.Substring(name.LastIndexOf('.') + 1);
                var bySimpleName = types.Values.Distinct().Where(t => t.Name == simple && baseType.IsAssignableFrom(t)).ToList();
                if (bySimpleName.Count == 1) return bySimpleName[0];
            }
            throw new InvalidOperationException($"Layout element <{name}>: no {baseType.Name} class of that name");
        }

        static Dictionary<string, Type> Types(bool refresh)
        {
            lock (TypesLock)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (_typesByName != null && !(refresh && assemblies.Length != _assemblyCount)) return _typesByName;
                _assemblyCount = assemblies.Length;
                var map = new Dictionary<string, Type>();
                foreach (var assembly in assemblies.Where(a => !a.IsDynamic))
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && (typeof(View).IsAssignableFrom(t) || typeof(AndroidX.Fragment.App.Fragment).IsAssignableFrom(t))))
                    {
                        map[type.FullName.Replace('+', '.').ToLowerInvariant()] = type;
                        var register = type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false);
                        if (register != null) map["register:" + register.Name] = type;
                    }
                }
                return _typesByName = map;
            }
        }
    }

    public class ViewInflatedEventArgs : EventArgs
    {
        public ViewInflatedEventArgs(View view, IAttributeSet attributes, ViewGroup parent) { View = view; Attributes = attributes; Parent = parent; }
        public View View { get; }
        public IAttributeSet Attributes { get; }
        public ViewGroup Parent { get; }
    }
}
