/*
 * Declares the enumerations that color measurement settings are expressed in: density standard,
 * illumination, ink state, measurement filter, sample backing and white base. Each one lists an
 * Unknown member first, so Unknown has the value zero and is what a field of that type holds until
 * it is assigned.
 */
namespace AlraLio.JDF
{
    public class JDFAutoColorMeasurementConditions
    {
        public JDFAutoColorMeasurementConditions() { }

        public enum EnumDensityStandard
        {
            DensityStandard_Unknown,
            DensityStandard_ANSIA,
            DensityStandard_ANSIE,
            DensityStandard_ANSII,
            DensityStandard_ANSIT,
            DensityStandard_DIN16536,
            DensityStandard_DIN16536NB
        };

        /// <summary>
        /// JDFColorMeasurementConditions stores a value of this type and uses its integer value
        /// directly in Equals and GetHashCode, so reordering members changes hashes.
        /// </summary>
        public enum EnumIllumination
        {
            Illumination_Unknown,
            Illumination_D50,
            Illumination_D65
        };

        public enum EnumInkState
        {
            InkState_Unknown,
            InkState_Dry,
            InkState_Wet,
            InkState_NA
        };

        public enum EnumMeasurementFilter
        {
            MeasurementFilter_Unknown,
            MeasurementFilter_None,
            MeasurementFilter_Pol,
            MeasurementFilter_UV
        };

        public enum EnumSampleBacking
        {
            SampleBacking_Unknown,
            SampleBacking_Black,
            SampleBacking_White,
            SampleBacking_NA
        };

        public enum EnumWhiteBase
        {
            WhiteBase_Unknown,
            WhiteBase_Absolute,
            WhiteBase_Paper
        };
    }
}
