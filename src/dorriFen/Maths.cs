/*
 * Clamps a float into the closed range from min to max, returning the nearer bound when the value
 * lies outside.
 */
namespace dorriFen
{
    public static class Maths
    {
        public static float Clamp( float value, float min, float max )
        {
            if( value < min )
            {
                return (min);
            }
            if( value > max )
            {
                return (max);
            }

            return (value);
        }
    }
}
