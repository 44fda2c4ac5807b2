/// <summary>
/// A tile with a colour and a value, plus the code it came from. Codes are one-based: GetColor and
/// GetValue map code 14 to colour 1, value 1, and keyCode and StoneToInt rebuild it as colour * 13
/// + value. Each new instance takes the next id from a static counter, which Reset sets back to 0.
/// </summary>
public class Stone
{
    private static int instanceCounter = 0;
    public int color;
    public int value;
    public bool isFake;
    public int keyCode;
    public int instanceId;
    public int codeByServer;

    public static void Reset(){
        instanceCounter = 0;
    }

    public Stone(int color, int value, int theCode)
    {
        this.color = color;
        this.value = value;
        keyCode = color * 13 + value;
        this.instanceId = instanceCounter;
        this.codeByServer = theCode;
        instanceCounter++;
    }

    public static Stone IntToStone(int code){
        return new Stone(GetColor(code), GetValue(code), code);
    }

    public static int GetValue(int code){
        return (code - 1) % 13 + 1;
    }

    public static int GetColor(int code){
        return (code - 1) / 13;
    }

    public static int StoneToInt(int theColor, int val){
        return theColor * 13 + val;
    }

    public int GetKeyCode()
    {
        return keyCode;
    }



}
