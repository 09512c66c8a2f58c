// Stand-in for the string helpers of the BestHTTP plug-in (BestHTTP.Extensions).
namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        /// <summary>The number the text spells, or defaultValue when it spells none.</summary>
        public static int ToInt32(this string str, int defaultValue = 0)
        {
            int value;
            return int.TryParse(str, out value) ? value : defaultValue;
        }
    }
}
