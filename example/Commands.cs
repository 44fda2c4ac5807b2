// Plays the host's part: the typed commands stand in for the player's taps and drags and for the
// inspector. Used by Program and by the tests. One command a line:
//   set Type.member[.member...] value   set a field or property; the value is the rest of the
//                                       line (string, number, bool, enum name, null, or @path)
//   call Type.method [args]             call a method (public or not) with that many arguments;
//                                       "double quotes" keep blanks in one argument
//   wait seconds                        run frames for that many game seconds
//   drag path path                      press on the first object's position, release on the second's
//   show                                the scene's name and every active Text with its path
//   quit
// A path starts with a type name - its first component on an active object (else on an inactive
// one), or its static members for a class that is not a component - or, when no type has that
// name, with a GameObject's name. Members may be indexed: BoardManager.slots[3].
// After every command but wait and quit one frame runs. Failures print `error: ...`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public sealed class Commands
{
    const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

    readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>True once `quit` was read.</summary>
    public bool HasQuit { get; private set; }

    public void Run(string line)
    {
        line = (line ?? string.Empty).Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }

        string word = FirstWord(line, out string rest);
        try
        {
            switch (word)
            {
                case "set":
                    Set(rest);
                    break;
                case "call":
                    Call(rest);
                    break;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    return;
                case "drag":
                    Drag(rest);
                    return;
                case "show":
                    Show();
                    break;
                case "quit":
                    HasQuit = true;
                    return;
                default:
                    throw new InvalidOperationException("unknown command '" + word + "'");
            }
        }
        catch (Exception e)
        {
            WriteError(e);
        }

        // One frame so the effects of the command apply.
        try
        {
            EngineHost.Step();
        }
        catch (Exception e)
        {
            WriteError(e);
        }
    }

    void WriteError(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null)
        {
            e = e.InnerException;
        }
        output.WriteLine("error: " + e.Message.Replace("\r", " ").Replace("\n", " "));
    }

    // set Type.member[.member...] value
    void Set(string rest)
    {
        string path = FirstWord(rest, out string valueText);
        Segment last;
        Node parent = ResolveParent(path, out last);
        CheckNotNull(parent, last.Name);
        if (last.Indexes.Count == 0)
        {
            MemberInfo member = FindMember(parent.Type, last.Name, parent.Value == null);
            Type memberType = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            object value = Convert(valueText, memberType);
            if (member is FieldInfo field)
            {
                field.SetValue(parent.Value, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(parent.Value, value);
            }
            return;
        }

        // The last segment is an element of an array or list: set that element.
        Node container = Member(parent, last.Name);
        for (int i = 0; i < last.Indexes.Count - 1; i++)
        {
            container = Element(container, last.Indexes[i]);
        }
        int index = last.Indexes[last.Indexes.Count - 1];
        if (container.Value is Array array)
        {
            array.SetValue(Convert(valueText, array.GetType().GetElementType()), index);
        }
        else if (container.Value is IList list)
        {
            Type elementType = container.Value.GetType().IsGenericType ? container.Value.GetType().GetGenericArguments()[0] : typeof(object);
            list[index] = Convert(valueText, elementType);
        }
        else
        {
            throw new InvalidOperationException(last.Name + " is not an array or list");
        }
    }

    // call Type.method [args]
    void Call(string rest)
    {
        List<string> words = SplitArguments(rest);
        if (words.Count == 0)
        {
            throw new InvalidOperationException("call needs Type.method");
        }
        Segment last;
        Node target = ResolveParent(words[0], out last);
        CheckNotNull(target, last.Name);
        List<string> arguments = words.Skip(1).ToList();

        List<MethodInfo> candidates = new List<MethodInfo>();
        for (Type t = target.Type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(AnyMember))
            {
                if (m.Name != last.Name || m.IsGenericMethodDefinition || (target.Value == null && !m.IsStatic))
                {
                    continue;
                }
                // An override declared lower down was already taken.
                if (candidates.Any(c => c.GetBaseDefinition() == m.GetBaseDefinition() && SameParameters(c, m)))
                {
                    continue;
                }
                candidates.Add(m);
            }
        }
        if (candidates.Count == 0)
        {
            throw new InvalidOperationException("no method " + target.Type.Name + "." + last.Name);
        }

        Exception conversionError = null;
        foreach (MethodInfo method in candidates)
        {
            ParameterInfo[] parameters = method.GetParameters();
            int required = parameters.Count(p => !p.IsOptional);
            if (arguments.Count < required || arguments.Count > parameters.Length)
            {
                continue;
            }
            object[] values = new object[parameters.Length];
            try
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = i < arguments.Count ? Convert(arguments[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
                }
            }
            catch (Exception e)
            {
                conversionError = e;
                continue;
            }
            method.Invoke(method.IsStatic ? null : target.Value, values);
            return;
        }
        if (conversionError != null)
        {
            throw conversionError;
        }
        throw new InvalidOperationException("no " + target.Type.Name + "." + last.Name + " takes " + arguments.Count + " argument(s)");
    }

    static bool SameParameters(MethodInfo a, MethodInfo b)
    {
        return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
    }

    // drag Type.path Type.path: press on the first object, move to the second, release there.
    void Drag(string rest)
    {
        List<string> words = SplitArguments(rest);
        if (words.Count != 2)
        {
            throw new InvalidOperationException("drag needs two paths");
        }
        Vector3 from = PositionOf(Resolve(words[0]).Value, words[0]);
        Vector3 to = PositionOf(Resolve(words[1]).Value, words[1]);

        EngineHost.SetPointer(from, true);
        EngineHost.Step();
        EngineHost.Step();
        EngineHost.SetPointer(to, true);
        EngineHost.Step();
        EngineHost.Step();
        EngineHost.SetPointer(to, false);
        EngineHost.Step();
        EngineHost.Step();
        EngineHost.Step();
    }

    static Vector3 PositionOf(object value, string path)
    {
        if (value is GameObject go)
        {
            return go.transform.position;
        }
        if (value is Component component)
        {
            return component.transform.position;
        }
        if (value is Vector3 vector)
        {
            return vector;
        }
        throw new InvalidOperationException(path + " has no position");
    }

    // show: the loaded scene and every active Text (or GUIText) with its path.
    void Show()
    {
        output.WriteLine("scene " + EngineHost.LoadedSceneName);
        foreach (GameObject go in EngineHost.AllObjects.ToList())
        {
            if (go == null || !go.activeInHierarchy)
            {
                continue;
            }
            foreach (Behaviour label in go.GetComponents<Behaviour>())
            {
                // Text, and the legacy GUIText that SimpleTable writes to.
                string shown = label is Text text ? text.text ?? string.Empty : label is GUIText guiText ? guiText.text ?? string.Empty : null;
                if (shown == null || !label.enabled)
                {
                    continue;
                }
                string value = shown.Replace("\r", "").Replace("\n", "\\n");
                output.WriteLine(PathOf(go) + ": " + value);
            }
        }
    }

    public static string PathOf(GameObject go)
    {
        StringBuilder path = new StringBuilder(go.name);
        for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
        {
            path.Insert(0, parent.gameObject.name + "/");
        }
        return path.ToString();
    }

    #region Paths

    /// <summary>A resolved value and the type its members are looked up on (the static type when
    /// Value is null, e.g. for a class with only static members).</summary>
    sealed class Node
    {
        public object Value;
        public Type Type;
        public bool IsStatic;
    }

    sealed class Segment
    {
        public string Name;
        public List<int> Indexes = new List<int>();
    }

    static List<Segment> ParsePath(string path)
    {
        List<Segment> segments = new List<Segment>();
        foreach (string part in path.Split('.'))
        {
            Segment segment = new Segment();
            int bracket = part.IndexOf('[');
            segment.Name = bracket < 0 ? part : part.Substring(0, bracket);
            while (bracket >= 0)
            {
                int close = part.IndexOf(']', bracket);
                if (close < 0)
                {
                    throw new InvalidOperationException("missing ] in " + path);
                }
                segment.Indexes.Add(int.Parse(part.Substring(bracket + 1, close - bracket - 1), CultureInfo.InvariantCulture));
                bracket = part.IndexOf('[', close);
            }
            if (segment.Name.Length == 0)
            {
                throw new InvalidOperationException("bad path " + path);
            }
            segments.Add(segment);
        }
        return segments;
    }

    /// <summary>Resolves every segment of the path.</summary>
    static Node Resolve(string path)
    {
        List<Segment> segments = ParsePath(path);
        Node node = Root(segments[0]);
        for (int i = 1; i < segments.Count; i++)
        {
            node = Step(node, segments[i]);
        }
        return node;
    }

    /// <summary>Resolves all but the last segment; the last one is returned for the caller to
    /// set or call.</summary>
    static Node ResolveParent(string path, out Segment last)
    {
        List<Segment> segments = ParsePath(path);
        if (segments.Count < 2)
        {
            throw new InvalidOperationException("path needs Type.member: " + path);
        }
        Node node = Root(segments[0]);
        for (int i = 1; i < segments.Count - 1; i++)
        {
            node = Step(node, segments[i]);
        }
        last = segments[segments.Count - 1];
        return node;
    }

    /// <summary>The first segment names a type (its first component in the scene, or its
    /// static members) or, when no type has that name, a GameObject by name.</summary>
    static Node Root(Segment segment)
    {
        Type type = FindType(segment.Name);
        if (type == null)
        {
            GameObject go = FindObject(segment.Name);
            Node named = new Node { Value = go, Type = typeof(GameObject) };
            foreach (int index in segment.Indexes)
            {
                named = Element(named, index);
            }
            return named;
        }
        Node node = new Node { Type = type, IsStatic = true };
        if (typeof(Component).IsAssignableFrom(type))
        {
            node.Value = FindComponent(type);
            node.Type = node.Value.GetType();
            node.IsStatic = false;
        }
        foreach (int index in segment.Indexes)
        {
            node = Element(node, index);
        }
        return node;
    }

    static Node Step(Node node, Segment segment)
    {
        node = Member(node, segment.Name);
        foreach (int index in segment.Indexes)
        {
            node = Element(node, index);
        }
        return node;
    }

    static Node Member(Node node, string name)
    {
        CheckNotNull(node, name);
        MemberInfo member = FindMember(node.Type, name, node.Value == null);
        object value = member is FieldInfo field ? field.GetValue(node.Value) : ((PropertyInfo)member).GetValue(node.Value);
        Type declared = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
        return new Node { Value = value, Type = value != null ? value.GetType() : declared };
    }

    static void CheckNotNull(Node node, string member)
    {
        if (node.Value == null && !node.IsStatic)
        {
            throw new InvalidOperationException("null where " + member + " is wanted");
        }
    }

    static Node Element(Node node, int index)
    {
        if (node.Value is IList list)
        {
            object value = list[index];
            return new Node { Value = value, Type = value != null ? value.GetType() : typeof(object) };
        }
        throw new InvalidOperationException(node.Type.Name + " is not an array or list");
    }

    static MemberInfo FindMember(Type type, string name, bool staticOnly)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MemberInfo member in t.GetMember(name, MemberTypes.Field | MemberTypes.Property, AnyMember))
            {
                bool isStatic = member is FieldInfo field ? field.IsStatic : ((PropertyInfo)member).GetAccessors(true).Any(a => a.IsStatic);
                if (member is PropertyInfo property && property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                if (staticOnly && !isStatic)
                {
                    continue;
                }
                return member;
            }
        }
        throw new InvalidOperationException("no member " + type.Name + "." + name);
    }

    static Type FindType(string name)
    {
        Assembly[] assemblies = { typeof(BoardManager).Assembly, typeof(GameObject).Assembly, typeof(Text).Assembly, typeof(Commands).Assembly };
        Type found = null;
        foreach (Assembly assembly in assemblies.Distinct())
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.Name != name || type.IsNested && !type.IsNestedPublic)
                {
                    continue;
                }
                // Components first, then the game's own classes.
                if (found == null || typeof(Component).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(found))
                {
                    found = type;
                }
            }
        }
        return found;
    }

    /// <summary>The first active GameObject of that name, else the first inactive one.</summary>
    static GameObject FindObject(string name)
    {
        GameObject inactive = null;
        foreach (GameObject go in EngineHost.AllObjects.ToList())
        {
            if (go == null || go.name != name)
            {
                continue;
            }
            if (go.activeInHierarchy)
            {
                return go;
            }
            if (inactive == null)
            {
                inactive = go;
            }
        }
        if (inactive == null)
        {
            throw new InvalidOperationException("no type or object named " + name);
        }
        return inactive;
    }

    /// <summary>The first component of that type on an active object; if none is active, the
    /// first on an inactive one (as a UI event wired to a hidden panel would reach it).</summary>
    static Component FindComponent(Type type)
    {
        Component inactive = null;
        foreach (GameObject go in EngineHost.AllObjects.ToList())
        {
            if (go == null)
            {
                continue;
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component == null || !type.IsInstanceOfType(component))
                {
                    continue;
                }
                if (go.activeInHierarchy)
                {
                    return component;
                }
                if (inactive == null)
                {
                    inactive = component;
                }
            }
        }
        if (inactive == null)
        {
            throw new InvalidOperationException("no " + type.Name + " in the scene");
        }
        return inactive;
    }

    #endregion

    #region Values

    static object Convert(string text, Type type)
    {
        if (text.StartsWith("@"))
        {
            object value = Resolve(text.Substring(1)).Value;
            if (value is Component component && typeof(GameObject).IsAssignableFrom(type))
            {
                value = component.gameObject;
            }
            else if (value is GameObject go && typeof(Component).IsAssignableFrom(type) && !type.IsInstanceOfType(value))
            {
                value = go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
            }
            else if (value is Component c && typeof(Component).IsAssignableFrom(type) && !type.IsInstanceOfType(value))
            {
                value = c.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
            }
            if (value != null && !type.IsInstanceOfType(value))
            {
                throw new InvalidOperationException(text + " is not a " + type.Name);
            }
            return value;
        }
        if (text == "null" && (!type.IsValueType || Nullable.GetUnderlyingType(type) != null))
        {
            return null;
        }
        Type underlying = Nullable.GetUnderlyingType(type) ?? type;
        if (underlying == typeof(string) || underlying == typeof(object))
        {
            return text;
        }
        if (underlying.IsEnum)
        {
            return Enum.Parse(underlying, text, true);
        }
        if (underlying == typeof(bool))
        {
            return bool.Parse(text);
        }
        if (underlying.IsPrimitive || underlying == typeof(decimal))
        {
            return System.Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
        }
        throw new InvalidOperationException("cannot make a " + type.Name + " from '" + text + "'");
    }

    static string FirstWord(string text, out string rest)
    {
        text = text.TrimStart();
        int space = text.IndexOfAny(new[] { ' ', '\t' });
        if (space < 0)
        {
            rest = string.Empty;
            return text;
        }
        rest = text.Substring(space + 1).TrimStart();
        return text.Substring(0, space);
    }

    /// <summary>Splits on blanks; "double quotes" keep blanks inside one argument.</summary>
    static List<string> SplitArguments(string text)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in text)
        {
            if (c == '"')
            {
                quoted = !quoted;
                if (word == null)
                {
                    word = new StringBuilder();
                }
            }
            else if (!quoted && (c == ' ' || c == '\t'))
            {
                if (word != null)
                {
                    words.Add(word.ToString());
                    word = null;
                }
            }
            else
            {
                if (word == null)
                {
                    word = new StringBuilder();
                }
                word.Append(c);
            }
        }
        if (word != null)
        {
            words.Add(word.ToString());
        }
        return words;
    }

    #endregion
}
