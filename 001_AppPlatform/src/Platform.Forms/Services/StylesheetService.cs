/*
 * Converts JSON stylesheets embedded in two assemblies into XAML ResourceDictionary files, each
 * with a matching partial-class file, in the app data directory. LoadResources sorts the embedded
 * resources into variables, top-level and nested groups. AddGlobalStyle then feeds each group to
 * ParseStyles, which builds one dictionary per resource. Variables become keyed Color or numeric
 * elements, and every other object becomes a Style whose Setters come from its scalar members;
 * nested objects recurse with a growing class-name prefix. Parse state is kept in fields, and
 * LoadResources uses Add, so AddGlobalStyle is meant to run once per instance, with SaveXml
 * writing everything last.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.Forms
{
    public class StylesheetService
    {
        readonly String root = "Stylesheets";

        /// <summary>
        /// Parsed JSON is keyed "AssemblyName:ResourceName". Top-level Variables.json goes in
        /// _variablesJsons, other top-level files in _rootJsons, and files in subfolders in
        /// _otherJsons.
        /// </summary>
        Dictionary<String, JObject> _rootJsons = new Dictionary<String, JObject>();
        Dictionary<String, JObject> _variablesJsons = new Dictionary<String, JObject>();
        Dictionary<String, JObject> _otherJsons = new Dictionary<string, JObject>();

        /// <summary>
        /// Holds one ResourceDictionary per source file, keyed like the JSON maps; every style and
        /// variable element lands here, and SaveXml writes each one.
        /// </summary>
        Dictionary<String, XElement> _variablesXElements = new Dictionary<String, XElement>();
        Dictionary<String, XElement> _rootXElements = new Dictionary<String, XElement>();
        Dictionary<String, XElement> _otherXElements = new Dictionary<String, XElement>();

        XNamespace _xmlns;
        XNamespace _x;
        XNamespace _app;

        /// <summary>
        /// Set at the start of each ParseStyles call; FillStyleProperties and FillXamlFile use
        /// _currentPath to find the dictionary to fill.
        /// </summary>
        String _currentPath;
        String _currentAssembly;
        String _currentFile;

        public void AddGlobalStyle()
        {
            LoadResources();

            _xmlns = "http://xamarin.com/schemas/2014/forms";
            _x = "http://schemas.microsoft.com/winfx/2009/xaml";
            _app = "clr-namespace:App.Platform.Forms;assembly=App.Platform";

            foreach (var kp in _variablesJsons)
            {
                ParseStyles(kp.Key, kp.Value);
            }

            foreach (var kp in _rootJsons)
            {
                ParseStyles(kp.Key, kp.Value);
            }

            foreach (var kp in _otherJsons)
            {
                ParseStyles(kp.Key, kp.Value);
            }

            // Saving comes after all three groups, so each dictionary is complete when it is
            // written.
            SaveXml();
        }

        /// <summary>
        /// The "Variables" member goes to ParseVariables, scalar members are skipped, and each
        /// object member becomes a Style before the method recurses into it. The Class is className
        /// plus a target type. That type comes from an assembly type whose full name ends with "."
        /// plus the key, or else from the key with '.', '&amp;', '&gt;', ' ' and '#' removed. For
        /// example, key ".Header" under "Card" with no matching type gives Class "CardHeader" and
        /// TargetType "Header". Exceptions are swallowed, so a failing member is skipped.
        /// </summary>
        void ParseStyles(String filePath, JObject json, string className = "")
        {
            // The key has the form "Assembly:Resource"; the assembly name is used to load types
            // for target lookup.
            _currentPath =  filePath;
            var aux = _currentPath.Split(':');
            _currentAssembly = aux[0];
            _currentFile = aux[1];

            // A new dictionary is built on each call, but it is stored only the first time a path
            // is seen, so nested calls add to the first one.
            var rd = new XElement(_xmlns + "ResourceDictionary",
                                new XAttribute(XNamespace.Xmlns + "x", _x));

            if (!_variablesXElements.ContainsKey(_currentPath))
            {
                _variablesXElements.Add(_currentPath, rd);
            }

            foreach (var jp in json.Properties())
            {
                var key = jp.Name;
                var value = jp.Value;

                try
                {

                    switch (key)
                    {
                        case "Variables":
                            ParseVariables((JObject)value);
                            break;
                        default:
                            // Scalars make no style here; the parent's FillStyleProperties already
                            // turned them into setters.
                            if (jp.Value is JValue)
                            {
                                continue;
                            }
                            var element = Assembly.Load(_currentAssembly)
                                .GetTypes()
                                            .FirstOrDefault(x => x.FullName.EndsWith($".{key}"));

                            var targetType = element?.Name;
                            // A prefix ending in "Page" is dropped, so styles nested under a page
                            // start a fresh class name.
                            if (className.EndsWith("Page"))
                            {
                                className = "";
                            }

                            if (string.IsNullOrEmpty(targetType))
                            {
                                targetType = key.Replace(".", "")
                                                .Replace("&", "")
                                                .Replace(">", "")
                                                .Replace(" ", "")
                                                .Replace("#", "");
                            }

                            if (targetType.EndsWith("Page"))
                            {
                                targetType = "ContentPage";
                            }

                            var parent = className + targetType;
                            var last_parent = " ";


                            if (key.StartsWith(".") || key.StartsWith("&") || key.StartsWith(">") || key.StartsWith("#"))
                            {
                                parent = parent.Replace(".", "").Replace("&", "").Replace(">", "").Replace(" ", "").Replace("#", "");
                                targetType = targetType.Replace(".", "").Replace("&", "").Replace(">", "").Replace(" ", "").Replace("#", "");
                            }

                            // For { "Button": { "&.Primary": {...} } } the target becomes
                            // "Button", the enclosing property two levels up, and last_parent
                            // becomes "Primary". This gives Class "ButtonPrimary".
                            if (key.Contains("&."))
                            {
                                last_parent = key.Replace("&.", "");
                                targetType = (jp.Parent.Parent as JProperty).Name;
                            }
                            else
                            {
                                last_parent = targetType;
                            }

                            var Style = new XElement(_xmlns + "Style",
                                                    new XAttribute("Class", parent),
                                                    new XAttribute("TargetType", targetType.Replace(".", "")));

                            if (key.StartsWith("."))
                            {
                                FillStyleProperties(key, element, Style, (JObject)value);
                            }
                            else if (key.StartsWith("&."))
                            {
                                FillStyleProperties(key, element, Style, (JObject)value);
                            }
                            else if (key.StartsWith("> "))
                            {
                                FillStyleProperties(key, element, Style, (JObject)value);
                            }
                            else if (key.StartsWith("#"))
                            {
                                FillStyleProperties(key, element, Style, (JObject)value);
                            }
                            else if (!string.IsNullOrEmpty(key))
                            {
                                FillStyleProperties(key, element, Style, (JObject)value);
                            }

                            // Nested members get this Class as their prefix; afterwards className
                            // drops last_parent, so for "CardHeader" later siblings build on
                            // "Card" again.
                            if (value is JObject jObj)
                            {
                                ParseStyles(filePath, jObj, parent);
                                className = parent.Replace(last_parent, "");
                            }
                            break;
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A value like "$Variables.Colors.Primary" becomes "{StaticResource ColorsPrimary}", which
        /// matches the keys ParseVariables writes, and three names map to forms: attached
        /// properties. The Style is added only if it got at least one Setter, so objects that hold
        /// only nested objects leave no empty Style.
        /// </summary>
        void FillStyleProperties(string name, Type element, XElement xStyle, JObject jObj)
        {
            var home = _variablesXElements[_currentPath];

            foreach (var jp in jObj.Properties())
            {
                switch (jp.Value)
                {
                    case JValue jv:
                        object value = jv;
                        var key = jp.Name;
                        if (value.ToString().StartsWith("$Variables."))
                        {
                            string newValue = value.ToString().Replace("$Variables.", "").Replace(".", "");
                            value = "{StaticResource " + newValue + "}";
                        }


                        if (key == "BackgroundImage")
                        {
                            key = "forms:AppLayout.BackgroundImage";
                        }
                        if (key == "TintColor")
                        {
                            key = "forms:AppLayout.TintColor";
                        }
                        if (key == "BackgroundImageAspect")
                        {
                            key = "forms:AppLayout.AspectImage";
                        }

                        var property = new XElement(_xmlns + "Setter",
                                        new XAttribute("Property", key),
                                        new XAttribute("Value", value));
                        xStyle.Add(property);
                        break;
                }
            }

            if (xStyle.Elements(_xmlns + "Setter").Count() > 0)
            {
                home.Add(xStyle);
            }
        }

        /// <summary>
        /// Only objects named "Colors", "Pages" or "FontSizes" are descended into, typed Color,
        /// Color and float. Their scalars become keys made of the parent name plus the member name,
        /// for example "ColorsPrimary". Scalars directly under Variables reach FillXamlFile with a
        /// null type and add nothing.
        /// </summary>
        void ParseVariables(JObject jObj, string sufix = null, Type type = null)
        {
            foreach (var jp in jObj.Properties())
            {
                switch (jp.Value)
                {
                    case JValue jv:
                        {
                            var key = sufix + jp.Name;
                            FillXamlFile(key, jv.ToString(), type);
                        }
                        break;
                    case JObject jo:
                        if (type == null)
                        {
                            switch (jp.Name)
                            {
                                case "Colors":
                                    type = typeof(Color);
                                    break;
                                case "Pages":
                                    type = typeof(Color);
                                    break;
                                case "FontSizes":
                                    type = typeof(float);
                                    break;
                                default:
                                    type = null;
                                    break;
                            }
                        }
                        if (type != null)
                        {
                            ParseVariables((JObject)jp.Value, jp.Name, type);
                        }

                        // The type is reset so the next sibling is classified by its own name.
                        type = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the static "{name}Property" BindableProperty of a type. The result is null when
        /// no such field exists, or when reflection throws, in which case the exception is logged.
        /// </summary>
        BindableProperty GetPropertyInfo(Type element, string name)
        {
            try
            {
                return (BindableProperty)element.GetField($"{name}Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.Instance)?.GetValue(null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }
                
        /// <summary>
        /// A Color type writes a Forms Color element, and Single writes an x:Int16 element; both
        /// are keyed and hold the raw text. For example, "FontSizesTitle" with "18" gives an
        /// x:Int16 element holding 18. Other types add nothing.
        /// </summary>
        void FillXamlFile(string key, string value, Type type = null)
        {
            try
            {
                var home = _variablesXElements[_currentPath];
                XName _xType;
                XName tag;
                switch (type.Name)
                {
                    case "Color":
                        tag = _xmlns + type.Name;
                        break;
                    case "Single":
                        tag = _x + "Int16";
                        break;
                    default:
                        tag = null;
                        break;
                }


                if (tag != null)
                {
                    _xType = _x + "Key";
                    home.Add(new XElement(tag, new XAttribute(_xType, key), value));
                }

            }
            catch (Exception)
            {
            }
        }

        void FillXamlFile(string key, Style style, Type type = null)
        {

        }

        /// <summary>
        /// The key "Asm:Stylesheets/Sub/File.json" maps to "Asm/Resources/Styles/Sub/File.xaml"
        /// under the app data directory, with every "json" in the path replaced. x:Class becomes
        /// "Asm.Resources.Styles.Sub.File", and File.xaml.cs gets a partial class whose constructor
        /// calls InitializeComponent.
        /// </summary>
        void SaveXml()
        {
            foreach (var kp in _variablesXElements)
            {
                var directory = FileSystem.AppDataDirectory;
                var aux = kp.Key.Replace(':', '/')
                                .Replace("Stylesheets", "Resources/Styles")
                                .Replace("json", "xaml");
                var name = Path.GetFileNameWithoutExtension(aux);
                var _namespace = aux.Replace('/', '.').Replace("." + name + ".xaml", "");




                var path = Path.Combine(directory, aux);
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                kp.Value.Add(new XAttribute(_x + "Class", _namespace + "." + name));
                kp.Value.Save(path);

                var contents = $@"namespace {_namespace}
{{
    public partial class {name}
    {{
        public {name}()
        {{
            InitializeComponent();
        }}
    }}
}}";

                File.WriteAllText(path + ".cs", contents);
            }
        }

        /// <summary>
        /// Reads resources starting with "Stylesheets/" (case-insensitive) from the base and app
        /// assemblies of the resolved domain object, in name order. Only resources whose immediate
        /// folder is exactly "Stylesheets" count as top-level. The assembly-name prefix keeps equal
        /// names in the two assemblies apart.
        /// </summary>
        void LoadResources()
        {
            var domain = Ioc.Resolver.Resolve<AppDomain>();

            foreach (var assembly in new Assembly[] { domain.BaseAssembly, domain.AppAssembly })
            {
                var resourceNames = assembly.GetManifestResourceNames()
                                            .Where(name => name.StartsWith($"{root}/", StringComparison.OrdinalIgnoreCase))
                                            .OrderBy(name => name);

                foreach (var resourceName in resourceNames)
                {
                    if (Path.GetFileName(Path.GetDirectoryName(resourceName)) == root)
                    {
                        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            if (stream != null)
                            {
                                using (var sr = new StreamReader(stream))
                                {
                                    if (string.Equals(resourceName, $"{root}/Variables.json", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        _variablesJsons.Add($"{assembly.GetName().Name}:{resourceName}", JObject.Parse(sr.ReadToEnd()));
                                    }
                                    else
                                    {
                                        _rootJsons.Add($"{assembly.GetName().Name}:{resourceName}", JObject.Parse(sr.ReadToEnd()));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            if (stream != null)
                            {
                                using (var sr = new StreamReader(stream))
                                {
                                    _otherJsons.Add($"{assembly.GetName().Name}:{resourceName}", JObject.Parse(sr.ReadToEnd()));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the eight LayoutOptions names to their static values; any other text, including
        /// null or a different casing, throws InvalidOperationException.
        /// </summary>
        LayoutOptions ConvertLayoutOptions(string option)
        {
            switch (option)
            {
                case "Start":
                    return LayoutOptions.Start;
                case "FillAndExpand":
                    return LayoutOptions.FillAndExpand;
                case "EndAndExpand":
                    return LayoutOptions.EndAndExpand;
                case "CenterAndExpand":
                    return LayoutOptions.CenterAndExpand;
                case "StartAndExpand":
                    return LayoutOptions.StartAndExpand;
                case "Fill":
                    return LayoutOptions.Fill;
                case "End":
                    return LayoutOptions.End;
                case "Center":
                    return LayoutOptions.Center;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
