// Stand-in for the store SDK that PluginManager holds: asking for a rating writes that it was asked.
public class InternalSDK
{
    public void rateUs() { System.Console.Error.WriteLine("rate us asked"); }
}
