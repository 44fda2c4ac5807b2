// Plays the host's part: the typed commands stand in for the player's taps and drags and for the
// inspector. Used by Program and by the tests. One command a line:
//   set Type.member[.member...] value   set a field or property; the value is the rest of the
//                                       line (string, number, bool, enum name, null, or @path)
//   call Type.method [args]             call a method (public or not) with that many arguments;
//                                       "double quotes" keep blanks in one argument
//   wait seconds                        run frames for that many game seconds
//   drag path path                      press on the first object's position, release on the second's
//                                       (one path twice: a tap, released on the next frame)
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
        if (line.Length == 0)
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
        // A tap (one path twice) is released on the next frame, so two taps in a row are a quick
        // double click.
        if (words[0] != words[1])
        {
            EngineHost.Step();
            EngineHost.SetPointer(to, true);
            EngineHost.Step();
            EngineHost.Step();
        }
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
        return Walk(segments, segments.Count);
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
        last = segments[segments.Count - 1];
        return Walk(segments, segments.Count - 1);
    }

    /// <summary>Resolves the first count segments.</summary>
    static Node Walk(List<Segment> segments, int count)
    {
        Node node = Root(segments[0]);
        for (int i = 1; i < count; i++)
        {
            node = Member(node, segments[i].Name);
            node = Indexed(node, segments[i]);
        }
        return node;
    }

    /// <summary>The first segment names a type (its first component in the scene, or its
    /// static members) or, when no type has that name, a GameObject by name.</summary>
    static Node Root(Segment segment)
    {
        Type type = FindType(segment.Name);
        Node node;
        if (type == null)
        {
            node = new Node { Value = FindObject(segment.Name), Type = typeof(GameObject) };
        }
        else if (typeof(Component).IsAssignableFrom(type))
        {
            Component component = FindComponent(type);
            node = new Node { Value = component, Type = component.GetType() };
        }
        else
        {
            node = new Node { Type = type, IsStatic = true };
        }
        return Indexed(node, segment);
    }

    /// <summary>Applies the segment's indexes, [i] after [i].</summary>
    static Node Indexed(Node node, Segment segment)
    {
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
        Assembly[] assemblies = { typeof(BoardManager).Assembly, typeof(GameObject).Assembly };
        Type found = null;
        foreach (Assembly assembly in assemblies)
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
        IEnumerable<GameObject> named = EngineHost.AllObjects.ToList().Where(go => go != null && go.name == name);
        return FirstActive(named, go => go) ?? throw new InvalidOperationException("no type or object named " + name);
    }

    /// <summary>The first component of that type on an active object; if none is active, the
    /// first on an inactive one (as a UI event wired to a hidden panel would reach it).</summary>
    static Component FindComponent(Type type)
    {
        IEnumerable<Component> found = EngineHost.AllObjects.ToList().Where(go => go != null)
            .SelectMany(go => go.GetComponents<Component>()).Where(c => c != null && type.IsInstanceOfType(c));
        return FirstActive(found, c => c.gameObject) ?? throw new InvalidOperationException("no " + type.Name + " in the scene");
    }

    /// <summary>The first item on an active object, else the first item.</summary>
    static T FirstActive<T>(IEnumerable<T> items, Func<T, GameObject> owner) where T : class
    {
        T first = null;
        foreach (T item in items)
        {
            if (owner(item).activeInHierarchy)
            {
                return item;
            }
            first ??= item;
        }
        return first;
    }

    #endregion

    #region Values

    static object Convert(string text, Type type)
    {
        if (text.StartsWith("@"))
        {
            object value = Resolve(text.Substring(1)).Value;
            // A GameObject given for a component: its component of that type.
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                value = go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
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
