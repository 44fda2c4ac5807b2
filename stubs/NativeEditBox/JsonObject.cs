// Stand-in for the native edit box plugin (not rebuilt): the message object passed to and from the plugin; nothing reads its contents.
public class JsonObject
{
}
