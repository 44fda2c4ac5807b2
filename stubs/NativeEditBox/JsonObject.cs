// Stand-in for the native edit box plugin (not rebuilt): the message object passed to and from the plugin.
using System.Collections.Generic;

public class JsonObject
{
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public object this[string key]
    {
        get
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }
        set { values[key] = value; }
    }
}
