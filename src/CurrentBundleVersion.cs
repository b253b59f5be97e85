/// <summary>
/// The product and data build that the store's download path is made of.
/// </summary>
public static class CurrentBundleVersion
{
    public static string productCode = "drillviewer";
    public static int dataBuildNr = 1;
}
