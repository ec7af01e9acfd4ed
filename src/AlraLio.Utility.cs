using System;

namespace AlraLio.Utility
{
    /// <summary>
    /// Turns the character buffers that the native library fills into strings.
    /// </summary>
    public class Format
    {
        /// <summary>
        /// Returns the characters before the first '\0', or all of them when there is none.
        /// </summary>
        public static string FormatCharacterArray(Char[] carrBuffer)
        {
            int iLength = Array.IndexOf(carrBuffer, '\0');
            if (iLength < 0)
                iLength = carrBuffer.Length;

            return new string(carrBuffer, 0, iLength);
        }
    }

    /// <summary>
    /// Compares floating point values within a small tolerance.
    /// </summary>
    public class Compare
    {
        private const double dTolerance = 1e-9;

        /// <summary>
        /// True when the two values differ by no more than dTolerance, so values that went through
        /// text and back still compare equal.
        /// </summary>
        public static bool IsEqual(double d1, double d2)
        {
            return Math.Abs(d1 - d2) <= dTolerance;
        }
    }
}
