// Stand-in for Xamarin.Forms' run-time XAML loader: reads a .xaml (embedded by x:Class, or given as text) and applies it
// to an object: ResourceDictionary, Style, Setter and element trees, attribute and element values converted by type,
// attached properties, x:Name, the built-in markup extensions and the app's own IMarkupExtension classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
	public static class XamlLoader
	{
		const string FormsNs = "http://xamarin.com/schemas/2014/forms";
		const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
		const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
		const string McNs = "http://schemas.openxmlformats.org/markup-compatibility/2006";

		static readonly object gate = new object();
		static readonly Dictionary<Assembly, Dictionary<string, string>> xamlByClass = new Dictionary<Assembly, Dictionary<string, string>>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static readonly ConditionalWeakTable<object, Dictionary<string, object>> nameScopes = new ConditionalWeakTable<object, Dictionary<string, object>>();
		static Dictionary<string, Type> formsTypes;
		static bool referencesLoaded;

		/// <summary>
		/// Only these x: type names are known. An x:Array element, which Xamarin.Forms supports,
		/// fails here as an unknown type. x:FactoryMethod is skipped along with the other x:
		/// attributes, so the type's constructor is used instead.
		/// </summary>
		static readonly Dictionary<string, Type> xTypes = new Dictionary<string, Type>
		{
			["Object"] = typeof(object), ["String"] = typeof(string), ["Boolean"] = typeof(bool), ["Char"] = typeof(char),
			["Byte"] = typeof(byte), ["Int16"] = typeof(short), ["Int32"] = typeof(int), ["Int64"] = typeof(long),
			["Single"] = typeof(float), ["Double"] = typeof(double), ["Decimal"] = typeof(decimal),
			["TimeSpan"] = typeof(TimeSpan), ["Uri"] = typeof(Uri), ["DateTime"] = typeof(DateTime),
		};

		// Loads the embedded .xaml of callingType's assembly whose root x:Class is callingType into target.
		public static void Load(object target, Type callingType)
		{
			if (target == null)
			{
				throw new ArgumentNullException(nameof(target));
			}

			var type = callingType ?? target.GetType();
			var xaml = GetXamlForType(type) ?? throw new XamlParseException($"No embedded XAML with x:Class=\"{type.FullName}\" found in assembly {type.Assembly.GetName().Name}");
			new Reader(target, type.Assembly).Run(xaml);
		}

		// Applies the given XAML text to target.
		public static void Load(object target, string xaml)
		{
			if (target == null)
			{
				throw new ArgumentNullException(nameof(target));
			}

			new Reader(target, target.GetType().Assembly).Run(xaml ?? throw new ArgumentNullException(nameof(xaml)));
		}

		// The XAML text embedded in type's assembly whose root x:Class is type's full name; null when there is none.
		public static string GetXamlForType(Type type)
		{
			Dictionary<string, string> map;

			lock (gate)
			{
				if (!xamlByClass.TryGetValue(type.Assembly, out map))
				{
					xamlByClass[type.Assembly] = map = IndexXaml(type.Assembly);
				}
			}

			return map.TryGetValue(type.FullName.Replace('+', '.'), out var xaml) ? xaml : null;
		}

		// The object named x:Name="name" in the XAML loaded into root.
		public static T FindByName<T>(object root, string name)
		{
			// Names are kept per object passed to Load, so only that object finds them, and a
			// missing name or a value not of type T gives default. Xamarin.Forms' FindByName on an
			// element uses the nearest name scope up its parents and throws when there is none.
			if (root != null && nameScopes.TryGetValue(root, out var scope) && scope.TryGetValue(name, out var value) && value is T t)
			{
				return t;
			}

			return default;
		}

		/// <summary>
		/// Xamarin.Forms finds a type's XAML through the assembly's XamlResourceId attributes. This
		/// stub reads every embedded .xaml once per assembly and keys it by its root x:Class, so
		/// nested classes are looked up with '.' and the first resource with a given class wins.
		/// </summary>
		static Dictionary<string, string> IndexXaml(Assembly assembly)
		{
			var map = new Dictionary<string, string>();
			string[] names;

			try
			{
				names = assembly.GetManifestResourceNames();
			}
			catch (NotSupportedException)
			{
				return map;
			}

			foreach (var name in names.Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
			{
				var text = ReadResource(assembly, name);
				var cls = text == null ? null : ReadClassName(text);

				if (cls != null && !map.ContainsKey(cls))
				{
					map[cls] = text;
				}
			}

			return map;
		}

		static string ReadResource(Assembly assembly, string name)
		{
			using (var stream = assembly.GetManifestResourceStream(name))
			{
				if (stream == null)
				{
					return null;
				}

				using (var reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}

		static string ReadClassName(string xaml)
		{
			try
			{
				using (var reader = XmlReader.Create(new StringReader(xaml)))
				{
					if (reader.MoveToContent() == XmlNodeType.Element)
					{
						return (reader.GetAttribute("Class", X2009) ?? reader.GetAttribute("Class", X2006))?.Trim();
					}
				}
			}
			catch (XmlException)
			{
			}

			return null;
		}

		// Types by XAML namespace and name.
		internal static Type FindType(string xmlns, string name, Assembly local)
		{
			if (xmlns == X2009 || xmlns == X2006)
			{
				return xTypes.TryGetValue(name, out var x) ? x : null;
			}

			var cacheKey = xmlns + "|" + name + "|" + local?.FullName;

			lock (gate)
			{
				if (typeCache.TryGetValue(cacheKey, out var cached))
				{
					return cached;
				}
			}

			Type found = null;

			// Only the Forms xmlns, other xamarin.com schema URIs and clr-namespace or using:
			// forms resolve here. A custom URI that an assembly maps with Xamarin.Forms'
			// XmlnsDefinition attribute finds no type.
			if (string.IsNullOrEmpty(xmlns) || xmlns == FormsNs || xmlns.StartsWith("http://xamarin.com/schemas/", StringComparison.Ordinal))
			{
				found = FormsType(name);
			}
			else if (ParseClrNamespace(xmlns, out var ns, out var asmName))
			{
				var full = ns.Length == 0 ? name : ns + "." + name;
				var named = asmName == null ? local : LoadAssembly(asmName);
				// A type missing from the named or local assembly is looked for in every loaded
				// assembly, and again after references are loaded. It may therefore come from an
				// assembly other than the one assembly= names, where Xamarin.Forms looks only in
				// the named assembly.
				found = named?.GetType(full, false) ?? SearchLoaded(full);

				if (found == null && LoadReferences(local))
				{
					found = SearchLoaded(full);
				}
			}

			lock (gate)
			{
				typeCache[cacheKey] = found;
			}

			return found;
		}

		static Type FormsType(string name)
		{
			lock (gate)
			{
				if (formsTypes == null)
				{
					formsTypes = new Dictionary<string, Type>();
					var order = new[] { "Xamarin.Forms", "Xamarin.Forms.Xaml" };

					// Every exported, non-nested type of BindableObject's assembly whose namespace
					// starts with Xamarin.Forms answers to the Forms xmlns. On a name clash,
					// Xamarin.Forms wins, then Xamarin.Forms.Xaml, then the rest in export order.
					// Xamarin.Forms instead maps the xmlns, through XmlnsDefinition attributes, to
					// listed namespaces across its assemblies.
					foreach (var t in typeof(BindableObject).Assembly.GetExportedTypes()
						.Where(t => t.Namespace != null && t.Namespace.StartsWith("Xamarin.Forms", StringComparison.Ordinal) && !t.IsNested)
						.OrderBy(t => Array.IndexOf(order, t.Namespace) is var i && i >= 0 ? i : order.Length))
					{
						if (!formsTypes.ContainsKey(t.Name))
						{
							formsTypes[t.Name] = t;
						}
					}
				}

				return formsTypes.TryGetValue(name, out var type) ? type : null;
			}
		}

		static bool ParseClrNamespace(string xmlns, out string ns, out string assembly)
		{
			ns = assembly = null;
			string rest;

			if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
			{
				rest = xmlns.Substring("clr-namespace:".Length);
			}
			else if (xmlns.StartsWith("using:", StringComparison.Ordinal))
			{
				rest = xmlns.Substring("using:".Length);
			}
			else
			{
				return false;
			}

			foreach (var part in rest.Split(';'))
			{
				var p = part.Trim();

				if (p.StartsWith("assembly=", StringComparison.Ordinal))
				{
					assembly = p.Substring("assembly=".Length).Trim();
				}
				else if (ns == null)
				{
					ns = p;
				}
			}

			ns = ns ?? "";
			return true;
		}

		static Assembly LoadAssembly(string name)
		{
			var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);

			if (loaded != null)
			{
				return loaded;
			}

			try
			{
				return Assembly.Load(new AssemblyName(name));
			}
			catch (Exception ex) when (ex is IOException || ex is BadImageFormatException || ex is ArgumentException)
			{
				return null;
			}
		}

		static Type SearchLoaded(string fullName)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic)
				{
					continue;
				}

				var t = assembly.GetType(fullName, false);

				if (t != null)
				{
					return t;
				}
			}

			return null;
		}

		// Loads the assemblies the loaded ones reference, then those beside the program, so a namespace whose
		// assembly has another name (FFImageLoading.Forms types in a stand-in assembly) is found; false when done before.
		static bool LoadReferences(Assembly local)
		{
			lock (gate)
			{
				if (referencesLoaded)
				{
					return false;
				}

				referencesLoaded = true;
			}

			var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
			var queue = new Queue<Assembly>(new[] { local, Assembly.GetEntryAssembly() }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Where(a => a != null && !a.IsDynamic));

			while (queue.Count > 0)
			{
				foreach (var reference in queue.Dequeue().GetReferencedAssemblies())
				{
					if (!seen.Add(reference.Name) || reference.Name.StartsWith("System", StringComparison.Ordinal) || reference.Name.StartsWith("Microsoft", StringComparison.Ordinal))
					{
						continue;
					}

					try
					{
						queue.Enqueue(Assembly.Load(reference));
					}
					catch (Exception ex) when (ex is IOException || ex is BadImageFormatException)
					{
					}
				}
			}

			foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				if (seen.Add(Path.GetFileNameWithoutExtension(file)))
				{
					try
					{
						Assembly.Load(AssemblyName.GetAssemblyName(file));
					}
					catch (Exception ex) when (ex is IOException || ex is BadImageFormatException || ex is ArgumentException)
					{
					}
				}
			}

			return true;
		}

		// A DynamicResource reference: set as a dynamic resource where the target can take one, otherwise looked up now.
		sealed class DynamicReference
		{
			public DynamicReference(string key) { Key = key; }
			public string Key { get; }
		}

		sealed class ValueTarget : IServiceProvider, IProvideValueTarget
		{
			public ValueTarget(object targetObject, object targetProperty)
			{
				TargetObject = targetObject;
				TargetProperty = targetProperty;
			}

			public object TargetObject { get; }
			public object TargetProperty { get; }

			/// <summary>
			/// Only IProvideValueTarget is served. Xamarin.Forms' XAML service provider also offers
			/// IXamlTypeResolver, IRootObjectProvider and others, which an extension's GetService
			/// receives as null here.
			/// </summary>
			public object GetService(Type serviceType) => serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
		}

		// A markup extension as written: {prefix:Name positional, Key=Value, ...}.
		sealed class Markup
		{
			public string Prefix;
			public string Name;
			public List<object> Positional = new List<object>();
			public List<KeyValuePair<string, object>> Named = new List<KeyValuePair<string, object>>();

			public object Get(string name)
			{
				foreach (var pair in Named)
				{
					if (pair.Key == name)
					{
						return pair.Value;
					}
				}

				return Positional.Count > 0 ? Positional[0] : null;
			}
		}

		// A member of an object that XAML sets: a bindable property, a CLR property or an event.
		sealed class Member
		{
			public string Name;
			public BindableProperty Property;
			public PropertyInfo Clr;
			public EventInfo Event;
			public MemberInfo ConverterSource;

			public Type Type => Property?.ReturnType ?? Clr?.PropertyType;
			public object TargetProperty => (object)Property ?? Clr;
		}

		sealed class Reader
		{
			readonly object root;
			readonly Assembly assembly;
			readonly Dictionary<string, object> names;
			readonly List<object> scopes = new List<object>();
			readonly List<Type> targetTypes = new List<Type>();
			HashSet<string> ignorable = new HashSet<string>();

			public Reader(object root, Assembly assembly)
			{
				this.root = root;
				this.assembly = assembly;
				names = nameScopes.GetValue(root, _ => new Dictionary<string, object>());
			}

			public void Run(string xaml)
			{
				XDocument doc;

				try
				{
					doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
				}
				catch (XmlException ex)
				{
					throw new XamlParseException(ex.Message, ex);
				}

				var element = doc.Root;

				foreach (var prefixes in element.Attributes(XName.Get("Ignorable", McNs)))
				{
					foreach (var prefix in prefixes.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						var ns = element.GetNamespaceOfPrefix(prefix);

						if (ns != null)
						{
							ignorable.Add(ns.NamespaceName);
						}
					}
				}

				var type = ElementType(element, false);

				if (type != null && !type.IsInstanceOfType(root))
				{
					throw Error($"The XAML's root is a {type.FullName}; it cannot be loaded into a {root.GetType().FullName}", element);
				}

				Populate(root, element);
			}

			Exception Error(string message, XObject at, Exception inner = null)
			{
				var info = (IXmlLineInfo)at;
				var text = info != null && info.HasLineInfo() ? $"Position {info.LineNumber}:{info.LinePosition}. {message}" : message;
				return inner == null ? new XamlParseException(text) : new XamlParseException(text, inner);
			}

			static bool IsX(XNamespace ns) => ns.NamespaceName == X2009 || ns.NamespaceName == X2006;

			bool Ignored(XNamespace ns) => ns == McNs || ignorable.Contains(ns.NamespaceName) || ns == XNamespace.Xmlns;

			static string XAttr(XElement element, string name) => (element.Attribute(XName.Get(name, X2009)) ?? element.Attribute(XName.Get(name, X2006)))?.Value;

			// The type an element names, with x:TypeArguments.
			Type ElementType(XElement element, bool required = true)
			{
				var args = XAttr(element, "TypeArguments");
				Type type;

				if (args != null)
				{
					var typeArgs = args.Split(',').Select(a => TypeByName(a.Trim(), element)).ToArray();
					var open = FindType(element.Name.NamespaceName, element.Name.LocalName + "`" + typeArgs.Length, assembly);
					type = open?.MakeGenericType(typeArgs);
				}
				else
				{
					type = FindType(element.Name.NamespaceName, element.Name.LocalName, assembly);
				}

				if (type == null && required)
				{
					throw Error($"Type {element.Name.LocalName} not found in xmlns {element.Name.NamespaceName}", element);
				}

				return type;
			}

			// "prefix:Name" or "Name" in the scope of element.
			Type TypeByName(string qualified, XElement scope, XObject at = null)
			{
				var colon = qualified.IndexOf(':');
				var prefix = colon < 0 ? null : qualified.Substring(0, colon);
				var name = colon < 0 ? qualified : qualified.Substring(colon + 1);
				var ns = prefix == null ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix);

				if (ns == null)
				{
					throw Error($"Undeclared xmlns prefix '{prefix}'", at ?? scope);
				}

				var type = FindType(ns.NamespaceName, name, assembly) ?? (IsX(ns) ? null : FindType(ns.NamespaceName, name + "Extension", assembly));
				return type ?? throw Error($"Type {name} not found in xmlns {ns.NamespaceName}", at ?? scope);
			}

			// Creates the value an element describes.
			object Create(XElement element, object parent, Member member)
			{
				if (IsBuiltInExtension(element))
				{
					var markup = new Markup { Prefix = element.GetPrefixOfNamespace(element.Name.Namespace), Name = element.Name.LocalName };

					foreach (var a in element.Attributes().Where(a => !a.IsNamespaceDeclaration && !IsX(a.Name.Namespace)))
					{
						markup.Named.Add(new KeyValuePair<string, object>(a.Name.LocalName, a.Value));
					}

					if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value))
					{
						markup.Positional.Add(element.Value.Trim());
					}

					return Evaluate(markup, element, parent, member);
				}

				var type = ElementType(element);
				var text = element.HasElements ? null : element.Value.Trim();

				if (text != null && text.Length > 0 && !element.Attributes().Any(a => !a.IsNamespaceDeclaration && !IsX(a.Name.Namespace)))
				{
					if (xTypes.ContainsValue(type) || type.IsEnum || ConverterFor(type, null, false) != null || ConverterFor(type, null, true) != null)
					{
						return Convert(text, type, null, element);
					}
				}

				if (type == typeof(string))
				{
					return text ?? "";
				}

				var instance = Construct(type, element);
				Populate(instance, element);

				if (instance is IMarkupExtension extension)
				{
					return extension.ProvideValue(new ValueTarget(parent, member?.TargetProperty));
				}

				return instance;
			}

			bool IsBuiltInExtension(XElement element)
			{
				var ns = element.Name.NamespaceName;
				var name = element.Name.LocalName;
				return (ns == FormsNs && (name == "StaticResource" || name == "DynamicResource"))
					|| (IsX(element.Name.Namespace) && (name == "Null" || name == "Type" || name == "Static" || name == "Reference"));
			}

			object Construct(Type type, XElement element)
			{
				var args = element.Elements(XName.Get("Arguments", X2009)).Concat(element.Elements(XName.Get("Arguments", X2006))).SelectMany(a => a.Elements()).ToList();

				try
				{
					if (args.Count > 0)
					{
						var values = args.Select(a => Create(a, null, null)).ToArray();
						var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == values.Length
							&& c.GetParameters().Zip(values, (p, v) => v == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(v)).All(ok => ok));

						if (ctor == null)
						{
							throw Error($"No constructor of {type.FullName} takes the given x:Arguments", element);
						}

						return ctor.Invoke(values);
					}

					// Style and triggers take their target type in the constructor.
					var targetType = element.Attribute("TargetType");

					// Xamarin.Forms matches attributes to constructor parameters marked with its
					// Parameter attribute. Here only a TargetType attribute is passed, and only to
					// a type that has a constructor taking a Type and none taking nothing.
					// TargetType may be a type name or a markup extension such as {x:Type}.
					if (targetType != null && type.GetConstructor(new[] { typeof(Type) }) != null && type.GetConstructor(Type.EmptyTypes) == null)
					{
						var t = targetType.Value.TrimStart().StartsWith("{", StringComparison.Ordinal) && !targetType.Value.TrimStart().StartsWith("{}", StringComparison.Ordinal)
							? Evaluate(ParseMarkup(targetType.Value, targetType), element, null, null) as Type
							: TypeByName(targetType.Value.Trim(), element, targetType);
						return Activator.CreateInstance(type, t ?? throw Error("TargetType is not a type", targetType));
					}

					return Activator.CreateInstance(type);
				}
				catch (TargetInvocationException ex)
				{
					throw Error($"Cannot create {type.FullName}: {ex.InnerException?.Message}", element, ex.InnerException);
				}
				catch (MissingMethodException ex)
				{
					throw Error($"Cannot create {type.FullName}: it has no public parameterless constructor", element, ex);
				}
			}

			// Applies an element's attributes and children to instance.
			void Populate(object instance, XElement element)
			{
				scopes.Add(instance);
				var targetType = instance.GetType().GetProperty("TargetType", typeof(Type))?.GetValue(instance) as Type;

				if (targetType != null)
				{
					targetTypes.Add(targetType);
				}

				try
				{
					var name = XAttr(element, "Name");

					if (name != null)
					{
						// A repeated x:Name replaces the earlier object here, while Xamarin.Forms'
						// name scope throws on a duplicate.
						names[name] = instance;

						if (instance is Element e && string.IsNullOrEmpty(e.StyleId))
						{
							e.StyleId = name;
						}
					}

					// A Setter's Value is converted by its Property, so Property comes first.
					foreach (var attribute in element.Attributes().OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
					{
						if (attribute.IsNamespaceDeclaration || IsX(attribute.Name.Namespace) || Ignored(attribute.Name.Namespace))
						{
							continue;
						}

						if (attribute.Name.LocalName == "TargetType" && targetType != null && attribute.Name.Namespace == XNamespace.None)
						{
							var clr = instance.GetType().GetProperty("TargetType");

							if (clr == null || !clr.CanWrite || clr.SetMethod?.IsPublic != true)
							{
								continue;
							}
						}

						if (instance is ResourceDictionary rd && attribute.Name == "Source")
						{
							MergeSource(rd, attribute.Value.Trim(), attribute);
							continue;
						}

						var member = Resolve(instance, attribute.Name, element, attribute);
						var value = IsMarkup(attribute.Value)
							? Evaluate(ParseMarkup(attribute.Value, attribute), element, instance, member)
							: Unescape(attribute.Value);
						Assign(instance, member, value, element, attribute);
					}

					var content = new List<XNode>();

					foreach (var node in element.Nodes())
					{
						if (node is XElement child)
						{
							if (IsX(child.Name.Namespace) && (child.Name.LocalName == "Arguments" || child.Name.LocalName == "Code"))
							{
								continue;
							}

							if (Ignored(child.Name.Namespace))
							{
								continue;
							}

							var dot = child.Name.LocalName.IndexOf('.');

							if (dot > 0)
							{
								var owner = FindType(child.Name.NamespaceName, child.Name.LocalName.Substring(0, dot), assembly);
								var memberName = child.Name.LocalName.Substring(dot + 1);
								var member = owner != null && owner.IsInstanceOfType(instance)
									? Resolve(instance, XName.Get(memberName), element, child)
									: Resolve(instance, child.Name, element, child);
								SetFromElements(instance, member, child.Nodes().ToList(), child);
								continue;
							}
						}

						if (node is XElement || (node is XText t && !string.IsNullOrWhiteSpace(t.Value)))
						{
							content.Add(node);
						}
					}

					if (content.Count > 0)
					{
						SetContent(instance, content, element);
					}
				}
				finally
				{
					scopes.RemoveAt(scopes.Count - 1);

					if (targetType != null)
					{
						targetTypes.RemoveAt(targetTypes.Count - 1);
					}
				}
			}

			void SetContent(object instance, List<XNode> content, XElement element)
			{
				var property = ContentProperty(instance.GetType());

				if (property == null)
				{
					if (instance is Style)
					{
						property = nameof(Style.Setters);
					}
					else if (instance is Setter)
					{
						property = nameof(Setter.Value);
					}
				}

				if (property != null)
				{
					SetFromElements(instance, Resolve(instance, XName.Get(property), element, element), content, element);
				}
				else if (instance is ResourceDictionary || instance is IList || AddMethod(instance) != null)
				{
					AddAll(instance, null, content, element);
				}
				else
				{
					throw Error($"Cannot set the content of {instance.GetType().Name}: it has no ContentProperty", element);
				}
			}

			static string ContentProperty(Type type)
			{
				for (var t = type; t != null; t = t.BaseType)
				{
					var attribute = t.GetCustomAttributes(typeof(ContentPropertyAttribute), false).OfType<ContentPropertyAttribute>().FirstOrDefault();

					if (attribute != null)
					{
						return attribute.Name;
					}
				}

				return null;
			}

			static MethodInfo AddMethod(object collection) => collection?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);

			// A property set from element content: one value, or items added to the collection the property holds.
			void SetFromElements(object instance, Member member, List<XNode> nodes, XElement at)
			{
				nodes = nodes.Where(n => n is XElement e ? !Ignored(e.Name.Namespace) : n is XText t && !string.IsNullOrWhiteSpace(t.Value)).ToList();

				if (nodes.Count == 0)
				{
					return;
				}

				var current = member.Clr != null && member.Clr.GetMethod?.IsPublic == true && member.Clr.GetIndexParameters().Length == 0 ? member.Clr.GetValue(instance) : null;
				var type = member.Type;
				var isCollection = current != null && (current is ResourceDictionary || current is IList || (!(current is string) && AddMethod(current) != null));

				if (nodes.Count == 1)
				{
					if (nodes[0] is XText text)
					{
						Assign(instance, member, Unescape(text.Value.Trim()), at, at);
						return;
					}

					var child = (XElement)nodes[0];
					var childType = IsBuiltInExtension(child) ? null : ElementType(child, false);

					if (!isCollection || childType == null || (type != null && type.IsAssignableFrom(childType) && Writable(member)))
					{
						Assign(instance, member, Create(child, instance, member), at, child);
						return;
					}
				}

				if (!isCollection)
				{
					throw Error($"Property {member.Name} of {instance.GetType().Name} takes one value, not {nodes.Count}", at);
				}

				AddAll(current, instance, nodes, at);
			}

			static bool Writable(Member member) => (member.Property != null && !member.Property.IsReadOnly) || member.Clr?.SetMethod?.IsPublic == true;

			void AddAll(object collection, object owner, List<XNode> nodes, XElement at)
			{
				var pushed = collection != owner;

				if (pushed)
				{
					scopes.Add(collection);
				}

				try
				{
					foreach (var node in nodes)
					{
						if (!(node is XElement child))
						{
							throw Error("Text cannot be added to a collection", at);
						}

						var value = Create(child, collection, null);

						if (collection is ResourceDictionary rd)
						{
							AddResource(rd, XAttr(child, "Key"), value, child);
						}
						else if (collection is IList list)
						{
							list.Add(value);
						}
						else
						{
							var add = AddMethod(collection);
							add.Invoke(collection, new[] { Convert(value, add.GetParameters()[0].ParameterType, null, child) });
						}
					}
				}
				finally
				{
					if (pushed)
					{
						scopes.RemoveAt(scopes.Count - 1);
					}
				}
			}

			void AddResource(ResourceDictionary rd, string key, object value, XElement at)
			{
				if (key != null)
				{
					rd.Add(key, value);
				}
				else if (value is Style style)
				{
					rd.Add(style);
				}
				else if (value is ResourceDictionary merged)
				{
					rd.MergedDictionaries.Add(merged);
				}
				else
				{
					throw Error("Resources in a ResourceDictionary need an x:Key attribute", at);
				}
			}

			// <ResourceDictionary Source="Path/Other.xaml" />: the embedded XAML at that path is merged in.
			void MergeSource(ResourceDictionary rd, string source, XObject at)
			{
				// The path is matched against the end of the embedded resource names, not resolved
				// from the including file's folder as in Xamarin.Forms. For example,
				// "/Styles/Colors.xaml" becomes the suffix ".Styles.Colors.xaml", and the first
				// resource name that ends with it, or equals "Styles.Colors.xaml", is taken.
				var path = source.TrimStart('/').Split('/');
				var suffix = "." + string.Join(".", path.Where(p => p.Length > 0 && p != "."));
				var resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) || n == suffix.Substring(1))
					?? throw Error($"ResourceDictionary Source {source} not found among the embedded resources of {assembly.GetName().Name}", at);
				var xaml = ReadResource(assembly, resource);
				var cls = ReadClassName(xaml);
				var type = cls == null ? null : assembly.GetType(cls, false);
				ResourceDictionary merged;

				if (type != null && typeof(ResourceDictionary).IsAssignableFrom(type))
				{
					merged = (ResourceDictionary)Activator.CreateInstance(type);
				}
				else
				{
					merged = new ResourceDictionary();
					new Reader(merged, assembly).Run(xaml);
				}

				rd.MergedDictionaries.Add(merged);
			}

			// The member an attribute or property element names on instance: "Name", "Type.Name" or "prefix:Type.Name".
			Member Resolve(object instance, XName name, XElement scope, XObject at)
			{
				var local = name.LocalName;
				var dot = local.LastIndexOf('.');
				var member = new Member { Name = local };

				if (dot > 0)
				{
					var ns = name.Namespace == XNamespace.None ? scope.GetDefaultNamespace() : name.Namespace;
					var owner = FindType(ns.NamespaceName, local.Substring(0, dot), assembly) ?? throw Error($"Type {local.Substring(0, dot)} not found in xmlns {ns.NamespaceName}", at);
					var property = local.Substring(dot + 1);
					member.Name = property;

					if (!owner.IsInstanceOfType(instance))
					{
						member.Property = AttachedProperty(owner, property) ?? throw Error($"No property, bindable property, or event found for '{local}'", at);
						member.ConverterSource = owner.GetMethod("Get" + property, BindingFlags.Public | BindingFlags.Static);
						return member;
					}

					local = property;
				}

				var type = instance.GetType();

				if (instance is BindableObject)
				{
					member.Property = AttachedProperty(type, local);
				}

				member.Clr = ClrProperty(type, local);
				member.Event = member.Property == null && member.Clr == null ? type.GetEvent(local) : null;
				member.ConverterSource = member.Clr;

				if (member.Property == null && member.Clr == null && member.Event == null)
				{
					throw Error($"No property, bindable property, or event found for '{local}' on {type.FullName}", at);
				}

				return member;
			}

			static BindableProperty AttachedProperty(Type owner, string name)
			{
				return owner.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
			}

			static PropertyInfo ClrProperty(Type type, string name)
			{
				for (var t = type; t != null; t = t.BaseType)
				{
					var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

					if (property != null && property.GetIndexParameters().Length == 0)
					{
						return property;
					}
				}

				return null;
			}

			// A bindable property named in a Setter's or trigger's Property, for the enclosing TargetType.
			BindableProperty NamedProperty(string text, XElement scope, XObject at)
			{
				var colon = text.IndexOf(':');
				var local = colon < 0 ? text : text.Substring(colon + 1);
				var dot = local.LastIndexOf('.');
				Type owner;
				string name;

				if (dot > 0)
				{
					owner = TypeByName(text.Substring(0, colon < 0 ? dot : colon + 1 + dot), scope, at);
					name = local.Substring(dot + 1);
				}
				else
				{
					owner = targetTypes.LastOrDefault() ?? throw Error($"Cannot resolve property \"{text}\": no TargetType", at);
					name = local;
				}

				return AttachedProperty(owner, name) ?? throw Error($"No property, bindable property, or event found for '{name}' on {owner.FullName}", at);
			}

			void Assign(object instance, Member member, object value, XElement scope, XObject at)
			{
				if (value is DynamicReference dynamic)
				{
					if (member.Property != null && instance is Element element && !member.Property.IsReadOnly)
					{
						element.SetDynamicResource(member.Property, dynamic.Key);
						return;
					}

					if (instance is Style && member.Name == nameof(Style.BasedOn))
					{
						var baseKey = ClrProperty(instance.GetType(), "BaseResourceKey");

						if (baseKey != null && baseKey.CanWrite)
						{
							baseKey.SetValue(instance, dynamic.Key);
							return;
						}
					}

					var holder = Type.GetType("Xamarin.Forms.Internals.DynamicResource, " + typeof(BindableObject).Assembly.FullName, false);
					value = instance is Setter && holder != null && member.Name == nameof(Setter.Value) ? Activator.CreateInstance(holder, dynamic.Key) : Lookup(dynamic.Key, at);
				}

				if (member.Event != null)
				{
					var handler = root.GetType().GetMethod(value as string ?? "", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
						?? throw Error($"No method {value} on {root.GetType().FullName} to handle {member.Name}", at);
					member.Event.AddEventHandler(instance, Delegate.CreateDelegate(member.Event.EventHandlerType, root, handler));
					return;
				}

				if (value is BindingBase binding && member.Property != null && instance is BindableObject bindable)
				{
					bindable.SetBinding(member.Property, binding);
					return;
				}

				var type = member.Type;
				var converterSource = member.ConverterSource;

				// A Setter's (or a trigger's) Value takes the type of its Property.
				if (member.Name == "Value" && type == typeof(object))
				{
					var property = ClrProperty(instance.GetType(), "Property")?.GetValue(instance) as BindableProperty;

					if (property != null)
					{
						type = property.ReturnType;
						converterSource = ClrProperty(property.DeclaringType, property.PropertyName)
							?? (MemberInfo)property.DeclaringType.GetMethod("Get" + property.PropertyName, BindingFlags.Public | BindingFlags.Static);
					}
				}

				if (type == typeof(BindableProperty) && value is string text)
				{
					value = NamedProperty(text.Trim(), scope, at);
				}
				else if (value == null || value.GetType().FullName != "Xamarin.Forms.Internals.DynamicResource")
				{
					value = Convert(value, type, converterSource, at);
				}

				try
				{
					if (member.Property != null && instance is BindableObject target && !member.Property.IsReadOnly)
					{
						target.SetValue(member.Property, value);
					}
					else if (member.Clr?.SetMethod?.IsPublic == true)
					{
						member.Clr.SetValue(instance, value);
					}
					else
					{
						throw Error($"Property {member.Name} of {instance.GetType().Name} is read-only", at);
					}
				}
				catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is TargetInvocationException)
				{
					var inner = ex is TargetInvocationException tie ? tie.InnerException : ex;
					throw Error($"Cannot assign property \"{member.Name}\" of {instance.GetType().Name}: {inner?.Message}", at, inner);
				}
			}

			// Converts a value (usually the text of an attribute) to type, by the member's or type's [TypeConverter] first.
			object Convert(object value, Type type, MemberInfo converterSource, XObject at)
			{
				if (type == null || value == null)
				{
					return value;
				}

				var target = Nullable.GetUnderlyingType(type) ?? type;

				try
				{
					if (value is string s)
					{
						var converter = ConverterFor(target, converterSource, false);

						if (converter != null)
						{
							return converter(s);
						}

						if (type.IsInstanceOfType(s))
						{
							return s;
						}

						if (target.IsEnum)
						{
							return Enum.Parse(target, s.Replace('|', ','), true);
						}

						if (target == typeof(bool))
						{
							return bool.Parse(s.Trim());
						}

						if (target == typeof(char))
						{
							return s.Length > 0 ? s[0] : '\0';
						}

						if (target.IsPrimitive || target == typeof(decimal))
						{
							return System.Convert.ChangeType(s.Trim(), target, CultureInfo.InvariantCulture);
						}

						if (target == typeof(TimeSpan))
						{
							return TimeSpan.Parse(s.Trim(), CultureInfo.InvariantCulture);
						}

						if (target == typeof(DateTime))
						{
							return DateTime.Parse(s.Trim(), CultureInfo.InvariantCulture);
						}

						if (target == typeof(Uri))
						{
							return new Uri(s.Trim(), UriKind.RelativeOrAbsolute);
						}

						if (target == typeof(Type))
						{
							return at is XElement e ? TypeByName(s.Trim(), e) : at?.Parent != null ? TypeByName(s.Trim(), at.Parent, at) : Type.GetType(s.Trim(), true);
						}

						converter = ConverterFor(target, converterSource, true);

						if (converter != null)
						{
							return converter(s);
						}
					}

					if (type.IsInstanceOfType(value))
					{
						return value;
					}

					if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal)))
					{
						return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
					}

					if (target.IsEnum && value is IConvertible)
					{
						return Enum.ToObject(target, value);
					}

					var op = Operator(value.GetType(), target, value.GetType()) ?? Operator(target, target, value.GetType());

					if (op != null)
					{
						return op.Invoke(null, new[] { value });
					}
				}
				catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException
					|| ex is TargetInvocationException || ex is NotSupportedException || ex is InvalidOperationException)
				{
					var inner = ex is TargetInvocationException tie ? tie.InnerException : ex;
					throw Error($"Cannot convert \"{value}\" into {type.FullName}", at, inner);
				}

				return value;
			}

			static MethodInfo Operator(Type declaring, Type to, Type from)
			{
				return declaring.GetMethods(BindingFlags.Public | BindingFlags.Static)
					.FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && to.IsAssignableFrom(m.ReturnType)
						&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
			}

			// The [TypeConverter] of a member or type: Xamarin.Forms' own, or (system) System.ComponentModel's.
			static Func<string, object> ConverterFor(Type type, MemberInfo member, bool system)
			{
				foreach (var source in new MemberInfo[] { member, type })
				{
					if (source == null)
					{
						continue;
					}

					string typeName = null;

					foreach (var attribute in source.GetCustomAttributes(true))
					{
						if (!system && attribute is TypeConverterAttribute forms)
						{
							typeName = forms.ConverterTypeName;
						}
						else if (system && attribute is System.ComponentModel.TypeConverterAttribute systemAttribute)
						{
							typeName = systemAttribute.ConverterTypeName;
						}

						if (typeName != null)
						{
							break;
						}
					}

					var converterType = typeName == null ? null : Type.GetType(typeName, false);

					if (converterType == null)
					{
						continue;
					}

					var converter = Activator.CreateInstance(converterType);

					if (converter is TypeConverter formsConverter)
					{
						return s => formsConverter.ConvertFromInvariantString(s);
					}

					if (converter is System.ComponentModel.TypeConverter systemConverter)
					{
						return s => systemConverter.ConvertFromInvariantString(s);
					}
				}

				return null;
			}

			object Lookup(string key, XObject at)
			{
				for (var i = scopes.Count - 1; i >= 0; i--)
				{
					if (TryGet(Resources(scopes[i]), key, out var value, 0))
					{
						return value;
					}
				}

				for (var element = (root as Element)?.Parent; element != null; element = element.Parent)
				{
					if (TryGet(Resources(element), key, out var value, 0))
					{
						return value;
					}
				}

				if (TryGet(Application.Current?.Resources, key, out var appValue, 0))
				{
					return appValue;
				}

				throw Error($"StaticResource not found for key {key}", at);
			}

			static ResourceDictionary Resources(object owner)
			{
				if (owner is ResourceDictionary rd)
				{
					return rd;
				}

				var property = owner == null ? null : ClrProperty(owner.GetType(), "Resources");
				return property != null && property.PropertyType == typeof(ResourceDictionary) ? property.GetValue(owner) as ResourceDictionary : null;
			}

			static bool TryGet(ResourceDictionary rd, string key, out object value, int depth)
			{
				value = null;

				if (rd == null || depth > 16)
				{
					return false;
				}

				if (rd.TryGetValue(key, out value))
				{
					return true;
				}

				foreach (var merged in Enumerable.Reverse(rd.MergedDictionaries))
				{
					if (TryGet(merged, key, out value, depth + 1))
					{
						return true;
					}
				}

				return false;
			}

			static bool IsMarkup(string value)
			{
				var trimmed = value.TrimStart();
				return trimmed.StartsWith("{", StringComparison.Ordinal) && !trimmed.StartsWith("{}", StringComparison.Ordinal);
			}

			static string Unescape(string value) => value.TrimStart().StartsWith("{}", StringComparison.Ordinal) ? value.TrimStart().Substring(2) : value;

			Markup ParseMarkup(string text, XObject at)
			{
				var pos = 0;
				var markup = ParseMarkup(text.Trim(), ref pos, at);

				if (pos != text.Trim().Length)
				{
					throw Error($"Unexpected text after markup extension: {text}", at);
				}

				return markup;
			}

			Markup ParseMarkup(string text, ref int pos, XObject at)
			{
				if (pos >= text.Length || text[pos] != '{')
				{
					throw Error($"Markup extension expected: {text}", at);
				}

				pos++;
				var start = pos;

				while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '}' && text[pos] != ',')
				{
					pos++;
				}

				var name = text.Substring(start, pos - start);
				var colon = name.IndexOf(':');
				var markup = new Markup { Prefix = colon < 0 ? null : name.Substring(0, colon), Name = colon < 0 ? name : name.Substring(colon + 1) };

				while (true)
				{
					while (pos < text.Length && char.IsWhiteSpace(text[pos]))
					{
						pos++;
					}

					if (pos >= text.Length)
					{
						throw Error($"Unterminated markup extension: {text}", at);
					}

					if (text[pos] == '}')
					{
						pos++;
						return markup;
					}

					if (text[pos] == ',')
					{
						pos++;
						continue;
					}

					var value = ReadArgument(text, ref pos, at, out var key);

					if (key == null)
					{
						markup.Positional.Add(value);
					}
					else
					{
						markup.Named.Add(new KeyValuePair<string, object>(key, value));
					}
				}
			}

			// One argument: "value" or "Key=value", where value is text, quoted text or a nested {markup}.
			object ReadArgument(string text, ref int pos, XObject at, out string key)
			{
				key = null;
				var sb = new StringBuilder();

				while (pos < text.Length)
				{
					var c = text[pos];

					if (c == '{' && sb.ToString().Trim().Length == 0)
					{
						if (pos + 1 < text.Length && text[pos + 1] == '}')
						{
							pos += 2;
							sb.Append(ReadPlain(text, ref pos));
							return sb.ToString().Trim();
						}

						var nested = ParseMarkup(text, ref pos, at);
						SkipSpace(text, ref pos);
						return nested;
					}

					if ((c == '\'' || c == '"') && sb.ToString().Trim().Length == 0)
					{
						pos++;
						var quoted = new StringBuilder();

						while (pos < text.Length && text[pos] != c)
						{
							if (text[pos] == '\\' && pos + 1 < text.Length)
							{
								pos++;
							}

							quoted.Append(text[pos++]);
						}

						pos++;
						SkipSpace(text, ref pos);
						return quoted.ToString();
					}

					if (c == '=' && key == null)
					{
						key = sb.ToString().Trim();
						sb.Clear();
						pos++;
						SkipSpace(text, ref pos);
						continue;
					}

					if (c == ',' || c == '}')
					{
						break;
					}

					if (c == '\\' && pos + 1 < text.Length)
					{
						pos++;
					}

					sb.Append(text[pos++]);
				}

				return sb.ToString().Trim();
			}

			static string ReadPlain(string text, ref int pos)
			{
				var start = pos;

				while (pos < text.Length && text[pos] != ',' && text[pos] != '}')
				{
					pos++;
				}

				return text.Substring(start, pos - start);
			}

			static void SkipSpace(string text, ref int pos)
			{
				while (pos < text.Length && char.IsWhiteSpace(text[pos]))
				{
					pos++;
				}
			}

			// The value a markup extension gives for member of target.
			object Evaluate(Markup markup, XElement scope, object target, Member member)
			{
				var ns = markup.Prefix == null ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(markup.Prefix);

				if (ns == null)
				{
					throw Error($"Undeclared xmlns prefix '{markup.Prefix}'", scope);
				}

				string Text(string name)
				{
					var value = markup.Get(name);
					return value is Markup nested ? Evaluate(nested, scope, target, member)?.ToString() : (value as string)?.Trim();
				}

				if (IsX(ns))
				{
					switch (markup.Name)
					{
						case "Null":
						case "NullExtension":
							return null;
						case "Type":
						case "TypeExtension":
							return TypeByName(Text("TypeName") ?? throw Error("x:Type needs a type name", scope), scope);
						case "Static":
						case "StaticExtension":
							return StaticMember(Text("Member") ?? throw Error("x:Static needs a member", scope), scope);
						case "Reference":
						case "ReferenceExtension":
							// Names are registered as each element is populated, in document
							// order, so x:Reference finds only objects whose elements opened
							// earlier. Xamarin.Forms creates and names every object before it sets
							// properties, so it also finds elements declared later.
							var name = Text("Name");
							return names.TryGetValue(name ?? "", out var referenced) ? referenced : throw Error($"Cannot find the object referenced by {name}", scope);
					}

					throw Error($"Unknown markup extension x:{markup.Name}", scope);
				}

				// Resources are looked up here: the dictionaries being built are known only to this reader.
				if (ns.NamespaceName == FormsNs)
				{
					switch (markup.Name)
					{
						case "StaticResource":
						case "StaticResourceExtension":
							return Lookup(Text("Key") ?? throw Error("StaticResource needs a key", scope), scope);
						case "DynamicResource":
						case "DynamicResourceExtension":
							return new DynamicReference(Text("Key") ?? throw Error("DynamicResource needs a key", scope));
					}
				}

				var type = FindType(ns.NamespaceName, markup.Name + "Extension", assembly) ?? FindType(ns.NamespaceName, markup.Name, assembly);

				if (type == null)
				{
					throw Error($"Markup extension {markup.Name} not found in xmlns {ns.NamespaceName}", scope);
				}

				var instance = Activator.CreateInstance(type);

				foreach (var pair in markup.Named)
				{
					SetArgument(instance, pair.Key, pair.Value, scope);
				}

				if (markup.Positional.Count > 0)
				{
					var content = ContentProperty(type) ?? new[] { "Key", "Path", "Member", "TypeName", "Name" }.FirstOrDefault(n => ClrProperty(type, n) != null)
						?? throw Error($"Markup extension {markup.Name} takes no positional argument", scope);
					SetArgument(instance, content, markup.Positional[0], scope);
				}

				return instance is IMarkupExtension extension ? extension.ProvideValue(new ValueTarget(target, member?.TargetProperty)) : instance;
			}

			void SetArgument(object extension, string name, object raw, XElement scope)
			{
				var property = ClrProperty(extension.GetType(), name) ?? throw Error($"Markup extension {extension.GetType().Name} has no property {name}", scope);
				var member = new Member { Name = name, Clr = property, ConverterSource = property };
				var value = raw is Markup nested ? Evaluate(nested, scope, extension, member) : raw;

				if (value is DynamicReference dynamic)
				{
					value = Lookup(dynamic.Key, scope);
				}

				property.SetValue(extension, Convert(value, property.PropertyType, property, scope));
			}

			object StaticMember(string text, XElement scope)
			{
				var colon = text.IndexOf(':');
				var dot = text.LastIndexOf('.');

				if (dot <= colon)
				{
					throw Error($"x:Static needs Type.Member, not {text}", scope);
				}

				var type = TypeByName(text.Substring(0, dot), scope);
				var name = text.Substring(dot + 1);
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
				var field = type.GetField(name, flags);

				if (field != null)
				{
					return field.GetValue(null);
				}

				var property = type.GetProperty(name, flags);
				return property != null ? property.GetValue(null) : throw Error($"No static member {name} on {type.FullName}", scope);
			}
		}
	}
}
