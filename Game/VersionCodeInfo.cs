/// <summary>
/// A version "a.b.c.d", compared number by number from the left.
/// </summary>
public class VersionCodeInfo
{
    private int[] codes = new int[4];

    public VersionCodeInfo(string version)
    {
        string[] parts = version.Split('.');
        for (int i = 0; i < codes.Length && i < parts.Length; i++)
        {
            int.TryParse(parts[i].Trim(), out codes[i]);
        }
    }

    /// <summary>
    /// 1 when this version is higher than other, -1 when it is lower, 0 when they are equal.
    /// </summary>
    public int Compare(VersionCodeInfo other)
    {
        for (int i = 0; i < codes.Length; i++)
        {
            if (codes[i] != other.codes[i])
            {
                return codes[i] > other.codes[i] ? 1 : -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Called on the local version: 1 when the server's is higher (a new app must be installed), -1
    /// when the local one is higher (an examine build), else 0.
    /// </summary>
    public int isNeedDownApp(VersionCodeInfo server)
    {
        return server.Compare(this);
    }

    public override string ToString()
    {
        return string.Join(".", codes);
    }
}
