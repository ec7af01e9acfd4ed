/*
 * Records a color control strip's type together with its placement: center X and Y, rotation, and
 * size X and Y. All values are set once in the constructor and only read afterwards through the
 * getters. A shared null object with a null strip type and all-zero geometry stands for "no
 * strip", and IsNull tells it apart from real strips.
 */
namespace AlraLio.JDF
{
    public class JDFColorControlStrip
    {
        // JDFColorControlStrip NullObject
        private static JDFColorControlStripNull m_TheNullObject = new JDFColorControlStripNull();

        private string m_strStripType;
        
        // Internal Data
        private double m_dColorbarCenterX;
        private double m_dColorbarCenterY;
        private double m_dColorbarRotation;
        private double m_dColorbarSizeX;
        private double m_dColorbarSizeY;

        public static JDFColorControlStrip GetNull()
        {
            return m_TheNullObject;
        }
            
        /// <summary>
        /// Compares by reference, so a strip built through the public constructor with a null type
        /// and zero geometry still answers false.
        /// </summary>
        public bool IsNull()
        {
            if (this == m_TheNullObject)
                return true;

            return false;
        }

        public JDFColorControlStrip(string strStripType, double dColorbarCenterX, double dColorbarCenterY, double dColorbarRotation, double dColorbarSizeX , double dColorbarSizeY)
        {
            m_strStripType = strStripType;

            m_dColorbarCenterX = dColorbarCenterX;
            m_dColorbarCenterY = dColorbarCenterY;
            m_dColorbarRotation = dColorbarRotation;
            m_dColorbarSizeX = dColorbarSizeX;
            m_dColorbarSizeY = dColorbarSizeY;
        }

        public string GetStripType() { return m_strStripType; }
        public double GetCenterX() { return m_dColorbarCenterX; }
        public double GetCenterY() { return m_dColorbarCenterY; }
        public double GetRotation() { return m_dColorbarRotation; }
        public double GetSizeX() { return m_dColorbarSizeX; }
        public double GetSizeY() { return m_dColorbarSizeY; }

        public class JDFColorControlStripNull : JDFColorControlStrip
        {
            /// <summary>
            /// Null strip type and all five numbers zero, so getters on the null object return null
            /// or 0 rather than failing.
            /// </summary>
            public JDFColorControlStripNull() : base(null, 0, 0, 0, 0, 0)
            {
            }
        }
    }
}
