/*
 * Holds an array of colorants and hands them out by index. The constructor rejects a null array
 * with a JDFException. GetColorant returns the shared JDFColor null object for an out-of-range
 * index or for a color lacking a color book or name.
 */
namespace AlraLio.JDF
{
    public class JDFColorantControlEx : JDFColorantControl
    {
        private JDFColor[] m_jdfColors;

        
        public JDFColorantControlEx(JDFColor[] jdfColors)
        {
            if (jdfColors == null)
                throw new JDFException("JDFColor[] cannot be null");

            m_jdfColors = jdfColors;
        }

        public JDFColor GetColorant(int iColorantIndex)
        {
            // E.g. with three colors, indices 0 to 2 are looked up; -1 or 3 give the null object.
            if ((iColorantIndex < 0) || (iColorantIndex >= m_jdfColors.Length))
                return JDFColor.GetNull();

            // Do not include spot color without a color book and color name
            if (string.IsNullOrEmpty(m_jdfColors[iColorantIndex].GetColorBook()) || string.IsNullOrEmpty(m_jdfColors[iColorantIndex].GetColorName()))
                return JDFColor.GetNull();

            return m_jdfColors[iColorantIndex];
        }
    }
}
