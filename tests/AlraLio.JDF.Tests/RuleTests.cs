/*
 * Unit tests that build JDF data objects directly from constructors and factory methods, without
 * parsing. They pin down lookup bounds, null-colour rules, value equality and the
 * points-to-millimetre conversion. Conditions and DerivedConditions supply the measurement
 * conditions these tests need.
 */
using System;
using Xunit;

namespace AlraLio.JDF.Tests
{
    /// <summary>
    /// The rules of the data classes, with no native library behind them.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Only the observer varies, so two results differ in exactly one field.
        /// </summary>
        private static JDFColorMeasurementConditions Conditions(int iObserver)
        {
            return new JDFColorMeasurementConditions(
                JDFAutoColorMeasurementConditions.EnumIllumination.Illumination_D50, iObserver,
                JDFAutoColorMeasurementConditions.EnumMeasurementFilter.MeasurementFilter_None,
                JDFAutoColorMeasurementConditions.EnumWhiteBase.WhiteBase_Paper);
        }

        /// <summary>
        /// Holds the same field values as Conditions(2) but has a different runtime type, for the
        /// equality test.
        /// </summary>
        private class DerivedConditions : JDFColorMeasurementConditions
        {
            public DerivedConditions() : base(JDFAutoColorMeasurementConditions.EnumIllumination.Illumination_D50, 2,
                JDFAutoColorMeasurementConditions.EnumMeasurementFilter.MeasurementFilter_None,
                JDFAutoColorMeasurementConditions.EnumWhiteBase.WhiteBase_Paper) { }
        }

        [Fact]
        public void GetColorantHidesOutOfRangeAndUnidentifiedColours()
        {
            JDFColor jdfFull = JDFColor.Create("Cyan", "ISO", "Paper", 1.4, 55, -37, -50, Conditions(2));
            JDFColorantControlEx colorants = new JDFColorantControlEx(new JDFColor[] {
                jdfFull,
                JDFColor.Create("Spot", "", "Paper", 0, 50, 10, 10, Conditions(2)),
                JDFColor.Create("", "ISO", "Paper", 0, 50, 10, 10, Conditions(2)) });

            // Assert.Same shows that a usable colorant comes back as the very instance passed in.
            Assert.Same(jdfFull, colorants.GetColorant(0));
            // Entry 1 lacks a colour book and entry 2 a colour name, so both read as null, just
            // like indices -1 and 3 outside the list.
            Assert.True(colorants.GetColorant(1).IsNull());
            Assert.True(colorants.GetColorant(2).IsNull());
            Assert.True(colorants.GetColorant(-1).IsNull());
            Assert.True(colorants.GetColorant(3).IsNull());
        }

        [Fact]
        public void LabColorsCompareByValueAndAllZeroIsNull()
        {
            Assert.True(JDFLabColor.Create(0, 0, 0).IsNull());
            Assert.False(JDFLabColor.Create(0, 0, 1).IsNull());
            // 0.1 + 0.2 is not exactly 0.3 in binary floating point, so equality must allow a
            // small tolerance; a difference of 0.01 still counts as unequal.
            Assert.Equal(JDFLabColor.Create(0.1 + 0.2, 1, 2), JDFLabColor.Create(double.Parse("0.3"), 1, 2));
            Assert.NotEqual(JDFLabColor.Create(50, 1, 2), JDFLabColor.Create(50, 1, 2.01));
            // A null Lab colour does not equal even another null Lab colour.
            Assert.False(JDFLabColor.GetNull().Equals(JDFLabColor.GetNull()));
        }

        [Fact]
        public void MeasurementConditionsEqualOnlyWithSameFieldsAndType()
        {
            Assert.True(Conditions(2).Equals(Conditions(2)));
            Assert.False(Conditions(2).Equals(Conditions(10)));
            // Equal field values are not enough, because the runtime type must match too;
            // comparing with null gives false.
            Assert.False(Conditions(2).Equals(new DerivedConditions()));
            Assert.False(Conditions(2).Equals(null));
        }

        [Fact]
        public void ModuleAndZoneLookupsStopAtTheirBounds()
        {
            JDFConventionalPrintingParams cpp = new JDFConventionalPrintingParams(ESheetLay.SheetLay_Left,
                EWorkStyle.WorkStyle_Simplex, EPrintingType.PrintingType_SheetFed, 2, new int[] { 1, 0, 1 }, 0);
            // Module lookups are bounded by the flag array, not the unit count: with 2 units and
            // three flags, index 2 still reads 1, while 3 and -1 read 0 instead of throwing.
            Assert.Equal(1, cpp.IsPrintingModuleUsed(2));
            Assert.Equal(0, cpp.IsPrintingModuleUsed(3));
            Assert.Equal(0, cpp.IsPrintingModuleUsed(-1));

            JDFInkZoneProfile izp = new JDFInkZoneProfile(32.5, 3, new int[] { 1, 0, 1, 1 });
            // Zone lookups are bounded by the zone count instead: with 3 zones and four flags,
            // index 4 throws, as does 0.
            Assert.Equal(1, izp.GetInkZoneOneBased(1));
            Assert.Equal(1, izp.GetInkZoneOneBased(3));
            Assert.Throws<IndexOutOfRangeException>(() => izp.GetInkZoneOneBased(0));
            Assert.Throws<IndexOutOfRangeException>(() => izp.GetInkZoneOneBased(4));
        }

        [Fact]
        public void MediaDimensionIsTurnedFromPointsIntoMillimetres()
        {
            JDFMediaEx media = new JDFMediaEx("White", JDFAutoMedia.EnumMediaType.MediaType_Paper, 90, 1,
                new JDFXYPair(2016, 1440), JDFColor.GetNull());
            // These values match 25.4/72 mm per point: 2016 pt gives 711.2 mm, and 1440 pt gives
            // 508 mm.
            Assert.Equal(711.2, media.GetDimensionXMM(), 6);
            Assert.Equal(508.0, media.GetDimensionYMM(), 6);
        }
    }
}
