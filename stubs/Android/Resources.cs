// Stands in for the Android platform: the resource table and the layout inflater's XML reading.
//
// Contract (the app's Resource class and resource folder come from the Android-resources part):
//  * The app's generated class `Resource` (any namespace) holds nested classes Id, Layout, Drawable, Mipmap, Color, String, Style...
//    with int fields (const or static); their lower-cased class name is the resource type ("id", "layout", "drawable"...).
//  * The resource folder holds layout/<name>.xml, drawable*/ and mipmap*/ files, values/*.xml (<color name>, <string name>)
//    and AndroidManifest.xml (package, android:versionCode, android:versionName) in it or its parent folder.
//  * ResourceTable.Register(typeof(Resource), folder) sets both. Unregistered, the first loaded assembly holding a class named
//    `Resource` with nested Id and Layout classes is used, with the folder <app base directory>/Resources.
//  * A layout id maps to layout/<field name>.xml; android:id="@+id/name" maps to the Resource.Id field of that name (an unknown
//    name fails loudly); a numeric-only id is the field whose value it is. Names asked for with GetIdentifier that the class lacks
//    (images known by name only) get a stable new id that remembers the name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public sealed class ResourceTable
    {
        static ResourceTable _current;
        static readonly object _lock = new object();
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly Dictionary<string, Dictionary<string, int>> _byType = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<int, (string Type, string Name)> _byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, string> _colors = new Dictionary<string, string>();
        readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        int _nextId = 0x7f200000;

        public Type ResourceClass { get; }
        public Assembly AppAssembly => ResourceClass?.Assembly;
        public string Directory { get; }
        public string PackageName { get; private set; } = "com.dalvevel.app";
        public int VersionCode { get; private set; } = 1;
        public string VersionName { get; private set; } = "1.0";

        ResourceTable(Type resourceClass, string directory)
        {
            ResourceClass = resourceClass;
            Directory = directory;
            if (resourceClass != null)
                foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var type = nested.Name == "Attribute" ? "attr" : nested.Name.ToLowerInvariant();
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        if (field.FieldType == typeof(int))
                            Add(type, field.Name, (int)field.GetValue(null));
                }
            if (directory == null || !System.IO.Directory.Exists(directory)) return;
            foreach (var file in System.IO.Directory.GetFiles(directory, "*.xml", SearchOption.AllDirectories)
                         .Where(f => Path.GetFileName(Path.GetDirectoryName(f)).StartsWith("values", StringComparison.Ordinal)))
                foreach (var element in XDocument.Load(file).Root.Elements())
                {
                    var name = (string)element.Attribute("name");
                    if (name == null) continue;
                    if (element.Name.LocalName == "color") _colors[name] = element.Value.Trim();
                    if (element.Name.LocalName == "string") _strings[name] = element.Value;
                }
            var manifest = new[] { Path.Combine(directory, "AndroidManifest.xml"), Path.Combine(directory, "..", "AndroidManifest.xml") }
                .FirstOrDefault(File.Exists);
            if (manifest != null)
            {
                var root = XDocument.Load(manifest).Root;
                PackageName = (string)root.Attribute("package") ?? PackageName;
                VersionCode = int.TryParse((string)root.Attribute(AndroidNs + "versionCode"), out var code) ? code : VersionCode;
                VersionName = (string)root.Attribute(AndroidNs + "versionName") ?? VersionName;
            }
        }

        void Add(string type, string name, int id)
        {
            if (!_byType.TryGetValue(type, out var names)) _byType[type] = names = new Dictionary<string, int>();
            names[name] = id;
            if (!_byId.ContainsKey(id)) _byId[id] = (type, name);
        }

        public static void Register(Type resourceClass, string resourceDirectory)
        {
            lock (_lock) _current = new ResourceTable(resourceClass, resourceDirectory);
        }

        public static ResourceTable Current
        {
            get
            {
                lock (_lock)
                {
                    if (_current != null && _current.ResourceClass != null) return _current;
                    var found = AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => !a.IsDynamic && a != typeof(ResourceTable).Assembly)
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                        .FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null);
                    if (found != null || _current == null)
                        _current = new ResourceTable(found, Path.Combine(AppContext.BaseDirectory, "Resources"));
                    return _current;
                }
            }
        }

        /// <summary>The id of a resource named in the Resource class; fails loudly for an unknown name.</summary>
        public int Id(string type, string name)
        {
            lock (_byId)
                if (_byType.TryGetValue(type, out var names) && names.TryGetValue(name, out var id)) return id;
            throw new InvalidOperationException($"Resource.{char.ToUpperInvariant(type[0])}{type.Substring(1)}.{name} does not exist in the app's Resource class");
        }

        /// <summary>As GetIdentifier: a name the class lacks gets a stable new id.</summary>
        public int Identifier(string type, string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            lock (_byId)
            {
                if (_byType.TryGetValue(type, out var names) && names.TryGetValue(name, out var id)) return id;
                Add(type, name, ++_nextId);
                return _nextId;
            }
        }

        public string EntryName(int id) { lock (_byId) return _byId.TryGetValue(id, out var e) ? e.Name : null; }
        public string EntryType(int id) { lock (_byId) return _byId.TryGetValue(id, out var e) ? e.Type : null; }

        public string LayoutPath(int layoutId)
        {
            var name = EntryType(layoutId) == "layout" ? EntryName(layoutId) : null;
            if (name == null) throw new InvalidOperationException($"No layout with id {layoutId} (0x{layoutId:x}) in the app's Resource class");
            return FindFile("layout", name) ?? throw new FileNotFoundException($"Layout '{name}' not found under {Directory}/layout");
        }

        /// <summary>The file of a resource in folder type (or a qualified one such as drawable-hdpi), any extension.</summary>
        public string FindFile(string type, string name)
        {
            if (Directory == null || !System.IO.Directory.Exists(Directory)) return null;
            return System.IO.Directory.GetDirectories(Directory, type + "*").OrderBy(d => d.Length)
                .SelectMany(d => System.IO.Directory.GetFiles(d, name + ".*")).FirstOrDefault();
        }

        public int ColorValue(int id) => ParseColor("@color/" + (EntryName(id) ?? throw new InvalidOperationException($"No color with id {id}")));

        public string StringValue(int id) => Text("@string/" + EntryName(id));

        /// <summary>A colour attribute value: #RGB, #ARGB, #RRGGBB, #AARRGGBB, @color/name or @android:color/name.</summary>
        public int ParseColor(string value)
        {
            value = value.Trim();
            if (value.StartsWith("@android:color/", StringComparison.Ordinal))
                return value.Substring(15) switch { "white" => unchecked((int)0xFFFFFFFF), "black" => unchecked((int)0xFF000000), _ => 0 };
            if (value.StartsWith("@color/", StringComparison.Ordinal))
                return _colors.TryGetValue(value.Substring(7), out var c) ? ParseColor(c) : throw new InvalidOperationException($"Colour {value} is not in values/");
            var hex = value.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(ch => new string(ch, 2)));
            var argb = uint.Parse(hex, NumberStyles.HexNumber);
            return unchecked((int)(hex.Length == 6 ? argb | 0xFF000000 : argb));
        }

        /// <summary>A text attribute value: a literal or @string/name.</summary>
        public string Text(string value)
        {
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
                value = _strings.TryGetValue(value.Substring(8), out var s) ? s : throw new InvalidOperationException($"String {value} is not in values/");
            return value?.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        /// <summary>A dimension attribute value in pixels: match_parent (-1), wrap_content (-2), Ndp, Nsp, Npx.</summary>
        public static int Dimension(string value, float density)
        {
            switch (value)
            {
                case "match_parent":
                case "fill_parent": return -1;
                case "wrap_content": return -2;
            }
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            var n = float.Parse(number, CultureInfo.InvariantCulture);
            return (int)Math.Round(value.EndsWith("px", StringComparison.Ordinal) ? n : n * density);
        }
    }

    /// <summary>The attributes of one layout element, handed to the view's (Context, IAttributeSet) constructor.</summary>
    public sealed class XmlAttributeSet : Android.Util.IAttributeSet
    {
        readonly List<XAttribute> _attributes;
        public XmlAttributeSet(XElement element) { _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }
        public int AttributeCount => _attributes.Count;
        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => _attributes[index].Value;
        public string GetAttributeValue(string namespaceUri, string name) =>
            _attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri))?.Value;
        internal IEnumerable<XAttribute> Attributes => _attributes;
    }
}
