/// <summary>
/// Returns a decimal string of a Unity random integer from 0 up to int.MaxValue - 1, since the int
/// overload of Random.Range excludes its maximum.
/// </summary>
public class RandomStringHelper {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public RandomStringHelper() {
        mVjiDBJbRPt2wl7USA.UNrqlvEiaD5r6WCLZt.UJovbJezaIdn7();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string Generate() {
        return string.Empty + UnityEngine.Random.Range(0, int.MaxValue);
    }
}
