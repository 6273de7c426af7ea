// Stand-in for the obfuscator's runtime that the game's files call: its hidden-string pool and its
// start-up hook. It decodes nothing: a hidden string reads as its id's decimal digits.
namespace JLSGUbWRWlHBPFk832
{
    public static class sIUofD4GjFdvBpIyHZ
    {
        public static string AiVF0Wc6T(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace mVjiDBJbRPt2wl7USA
{
    public static class UNrqlvEiaD5r6WCLZt
    {
        public static void UJovbJezaIdn7()
        {
        }
    }
}
