/*
 * Holds one named color: its color book, neutral density, a Lab color and the measurement
 * conditions it was taken under. Callers build it through Create, which returns a single shared
 * null object instead of a new instance when the name is missing. IsNull recognises that shared
 * object by reference, and GetNull hands it out to other classes such as JDFColorantControlEx.
 * Apart from the null object, the protected constructor is reached only through Create or a
 * subclass.
 */
namespace AlraLio.JDF
{
    public class JDFColor
    {
        /// <summary>
        /// Built once per type; IsNull compares against this exact reference, so only this instance
        /// answers true.
        /// </summary>
        private static JDFColorNull m_TheNullObject = new JDFColorNull();

        // Internal Data
        protected string m_strName;
        protected string m_strColorBook;

        protected double m_dNeutralDensity;

        protected JDFLabColor m_jdfLabColor;
        protected JDFColorMeasurementConditions m_jdfColorMeasurementConditions;

        public static JDFColor Create(string strName, string strColorBook, string strMediaType, double dNeutralDensity, double dL, double dA, double dB, JDFColorMeasurementConditions jdfColorMeasurementConditions)
        {
            // A null or empty name gives the shared null object, e.g. Create("", "Book", ...)
            // returns GetNull() and ignores every other argument.
            if ((strName == null) || (strName.Length == 0))
                return m_TheNullObject;

            return new JDFColor(strName, strColorBook, strMediaType, dNeutralDensity, dL, dA, dB, jdfColorMeasurementConditions);
        }

        protected JDFColor(string strName, string strColorBook, string strMediaType, double dNeutralDensity, double dL, double dA, double dB, JDFColorMeasurementConditions jdfColorMeasurementConditions)
        {
            // Internal Data
            m_strName = strName;
            m_strColorBook = strColorBook;

            m_dNeutralDensity = dNeutralDensity;

            // The three Lab components go to JDFLabColor.Create, and only its result is kept.
            m_jdfLabColor = JDFLabColor.Create(dL, dA, dB);
            m_jdfColorMeasurementConditions = jdfColorMeasurementConditions;
        }

        public static JDFColor GetNull()
        {
            return m_TheNullObject;
        }

        public bool IsNull()
        {
            if (this == m_TheNullObject)
                return true;

            return false;
        }

        public string GetColorName() { return m_strName; }
        public string GetColorBook() { return m_strColorBook; }
        public JDFLabColor GetLabColor() { return m_jdfLabColor; }

        public JDFColorMeasurementConditions GetColorMeasurementConditions() { return m_jdfColorMeasurementConditions; }

        public class JDFColorNull : JDFColor
        {
            /// <summary>
            /// Empty strings, zero density and Lab values, and null conditions, so
            /// GetColorMeasurementConditions on the null object returns null.
            /// </summary>
            public JDFColorNull() : base("", "", "", 0, 0, 0, 0, null)
            {
            }
        }
    }
}
