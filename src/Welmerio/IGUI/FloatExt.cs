/*
 * Tests a half-open range: greater than minimum, up to and including maximum.
 */
namespace Welmerio.IGUI
{
    public static class FloatExt
    {
        public static bool IsWithin(this float value, float minimum, float maximum)
        {
            return value > minimum && value <= maximum;
        }
    }
}
