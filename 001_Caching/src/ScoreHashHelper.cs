/// <summary>
/// Stores a per-play counter XOR-ed with a mask built from the play and song ids, so the stored int
/// differs from the count it represents. The mask is the product playId * songId kept to its low 31
/// bits. Encode and Decode perform the same XOR, so each undoes the other. For example, with playId
/// 3 and songId 5 the mask is 15: SetZero gives 15, and Increment decodes it to 0, adds 1 and
/// re-encodes it to 14. Every call that touches a value must pass the same ids it was encoded with.
/// </summary>
public class ScoreHashHelper {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ScoreHashHelper() {
        mVjiDBJbRPt2wl7USA.UNrqlvEiaD5r6WCLZt.UJovbJezaIdn7();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int SetZero(long playId, int songId) {
        return Encode(0, playId, songId);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int Increment(int data, long playId, int songId) {
        int v = Decode(data, playId, songId);
        v += 1;
        return Encode(v, playId, songId);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static int Encode(int value, long playId, int songId) {
        int MASK = (int)((playId * songId) & (long)int.MaxValue);
        return value ^ MASK;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static int Decode(int data, long playId, int songId) {
        int MASK = (int)((playId * songId) & (long) int.MaxValue);
        return data ^ MASK;
    }
}
