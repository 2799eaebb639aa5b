/// <summary>
/// Swap exchanges two variables' values through a temporary copy.
/// </summary>
public static class Extensions
{
    public static void Swap<T>(ref T a, ref T b)
    {
        var temp = a;
        a = b;
        b = temp;
    }
}
