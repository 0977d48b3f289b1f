public static class ZStoreIdKey
{
    public  const string facebook = "facebook";
    public  const string appstore = "appstore";
    public  const string dev = "dev";
    public  const string googleplay = "googleplay";
    public  const string psp = "psp";
    /// <summary>
    /// The @ prefix lets the C# keyword void serve as a member name.
    /// </summary>
    public  const string @void = "void";
}
