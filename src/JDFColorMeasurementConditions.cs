/*
 * Describes the conditions a color was measured under: illumination, observer, measurement filter
 * and white base. The four values are set in the constructor, read through getters and never
 * changed. Equals gives value equality over exactly these four settings, and GetHashCode mixes the
 * same four so instances can serve as dictionary keys. The density standard, ink state and sample
 * backing enumerations inherited from the base class are not stored here and play no part in
 * equality.
 */
using System;

namespace AlraLio.JDF
{
    public class JDFColorMeasurementConditions : JDFAutoColorMeasurementConditions
    {
        protected JDFAutoColorMeasurementConditions.EnumIllumination m_eIllumination;
        protected Int32 m_iObserver;
        protected JDFAutoColorMeasurementConditions.EnumMeasurementFilter m_eMeasurementFilter;
        protected JDFAutoColorMeasurementConditions.EnumWhiteBase m_eWhiteBase;

        public JDFColorMeasurementConditions(JDFAutoColorMeasurementConditions.EnumIllumination eIllumination, Int32 iObserver, JDFAutoColorMeasurementConditions.EnumMeasurementFilter eMeasurementFilter, JDFAutoColorMeasurementConditions.EnumWhiteBase eWhiteBase)
        {
            m_eIllumination = eIllumination;
            // The observer is stored as given, with no range check.
            m_iObserver = iObserver;
            m_eMeasurementFilter = eMeasurementFilter;
            m_eWhiteBase = eWhiteBase;
        }

        public JDFAutoColorMeasurementConditions.EnumIllumination GetIllumination()
        {
            return m_eIllumination;
        }

        public Int32 GetObserver()
        {
            return m_iObserver;
        }

        public JDFAutoColorMeasurementConditions.EnumMeasurementFilter GetMeasurementFilter()
        {
            return m_eMeasurementFilter;
        }

        public JDFAutoColorMeasurementConditions.EnumWhiteBase GetWhiteBase()
        {
            return m_eWhiteBase;
        }

        public override bool Equals(Object obj)
        {
            // The exact type must match, so an object of a derived type passed in as obj never
            // compares equal, even with the same settings.
            if ((obj == null) || (obj.GetType() != typeof(JDFColorMeasurementConditions)))
                return false;

            JDFColorMeasurementConditions jdfColorMeasurementConditions = (JDFColorMeasurementConditions)obj; 

            if (jdfColorMeasurementConditions.m_eIllumination != m_eIllumination)
                return false;
            
            if (jdfColorMeasurementConditions.m_iObserver != m_iObserver)
                return false;

            if (jdfColorMeasurementConditions.m_eMeasurementFilter != m_eMeasurementFilter)
                return false;

            if (jdfColorMeasurementConditions.m_eWhiteBase != m_eWhiteBase)
                return false;

            return true;
        }

        /// <summary>
        /// Built from the four settings that Equals compares, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Each setting is shifted into its own bit range before XOR; e.g. D65 (2), observer
            // 10, Pol (2), Paper (2) give 2 ^ 160 ^ 8192 ^ 131072 = 139426. Observer values of 256
            // or more reach the filter's bits, which can only cause collisions, since Equals still
            // decides equality.
            return (int)m_eIllumination ^ (m_iObserver << 4) ^ ((int)m_eMeasurementFilter << 12) ^ ((int)m_eWhiteBase << 16);
        }
    }
}
