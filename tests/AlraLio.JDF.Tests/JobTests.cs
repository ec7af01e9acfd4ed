/*
 * Integration tests that parse example/sample.jdf through JDFDocEx and check each section of the
 * job against known values. Each test gets its own freshly parsed document from ParseSample, so no
 * parsed state is shared between tests. PathOf resolves file names against the application base
 * directory, so sample.jdf has to sit next to the test assemblies. ParseFailsWithTheReason also
 * writes its two bad input files into that directory.
 */
using System;
using System.IO;
using Xunit;

namespace AlraLio.JDF.Tests
{
    /// <summary>
    /// One test a job, through JDFDocEx and the native library on example/sample.jdf.
    /// </summary>
    public class JobTests
    {
        private static string PathOf(string strFileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFileName);
        }

        private static JDFDocEx ParseSample()
        {
            JDFDocEx jdfDoc = new JDFDocEx();
            // Passing GetLastError as the assertion message makes a failed parse report its reason
            // instead of a bare false.
            Assert.True(jdfDoc.Parse(PathOf("sample.jdf"), true), jdfDoc.GetLastError());
            return jdfDoc;
        }

        [Fact]
        public void ParseReadsAGoodFile()
        {
            JDFDocEx jdfDoc = new JDFDocEx();
            Assert.True(jdfDoc.Parse(PathOf("sample.jdf"), true));
            // The same instance parses a second time through the four-argument overload, so a
            // document can be reused after a successful parse.
            Assert.True(jdfDoc.Parse(PathOf("sample.jdf"), true, false, false));
        }

        [Fact]
        public void ParseFailsWithTheReason()
        {
            string strMalformed = PathOf("malformed.jdf");
            string strNotJDF = PathOf("notjdf.jdf");
            // The first file never closes Media and so is not well-formed; the second is
            // well-formed but has a non-JDF root, which matters only when the root check is on.
            File.WriteAllText(strMalformed, "<JDF><Media></JDF>");
            File.WriteAllText(strNotJDF, "<Foo xmlns=\"http://www.CIP4.org/JDFSchema_1_1\"/>");
            JDFDocEx jdfDoc = new JDFDocEx();

            // Each GetLastError check reads the error of the Parse just before it on this one
            // reused instance, so each pair must stay in order.
            Assert.False(jdfDoc.Parse(PathOf("missing.jdf"), true));
            Assert.Contains("Cannot read JDF file", jdfDoc.GetLastError());
            // Malformed XML fails even with the second argument false, so well-formedness is
            // checked either way.
            Assert.False(jdfDoc.Parse(strMalformed, false));
            Assert.Contains("is not well-formed XML", jdfDoc.GetLastError());
            // The non-JDF root passes with false and fails only with true.
            Assert.True(jdfDoc.Parse(strNotJDF, false));
            Assert.False(jdfDoc.Parse(strNotJDF, true));
            Assert.Contains("root element is not JDF", jdfDoc.GetLastError());
        }

        [Fact]
        public void JobID()
        {
            Assert.Equal("Job-4711", ParseSample().GetJobID());
        }

        [Fact]
        public void InkZoneProfile()
        {
            JDFInkZoneProfile izp = ParseSample().GetInkZoneProfile();
            // GetInkZoneOneBased is one-based, so zone 8 is the last of the 8 zones and 9 throws.
            Assert.Equal(32.5, izp.GetZoneWidth());
            Assert.Equal(8, izp.GetNumberOfZones());
            Assert.Equal(1, izp.GetInkZoneOneBased(1));
            Assert.Equal(0, izp.GetInkZoneOneBased(5));
            Assert.Equal(1, izp.GetInkZoneOneBased(8));
            Assert.Throws<IndexOutOfRangeException>(() => izp.GetInkZoneOneBased(9));
        }

        [Fact]
        public void PressSettings()
        {
            JDFConventionalPrintingParams cpp = ParseSample().GetConventionalPrintingParams();
            Assert.Equal(ESheetLay.SheetLay_Left, cpp.GetSheetLay());
            Assert.Equal(EWorkStyle.WorkStyle_Perfecting, cpp.GetWorkStyle());
            Assert.Equal(EPrintingType.PrintingType_SheetFed, cpp.GetPrintingType());
            Assert.Equal(8, cpp.GetTotalPrintingUnits());
            Assert.Equal(4, cpp.GetPerfectingModule());
            // Module flags are ints, 1 for used and 0 for unused, not bools.
            Assert.Equal(1, cpp.IsPrintingModuleUsed(3));
            Assert.Equal(0, cpp.IsPrintingModuleUsed(4));
            Assert.Equal(1, cpp.IsPrintingModuleUsed(6));
        }

        [Fact]
        public void Media()
        {
            JDFMediaEx media = ParseSample().GetMediaEx();
            Assert.Equal("White", media.GetColorName());
            Assert.Equal(JDFAutoMedia.EnumMediaType.MediaType_Paper, media.GetMediaType());
            Assert.Equal(89.5, media.GetBrightness());
            Assert.Equal(1, media.GetGrade());
            // The X dimension is checked in points, while Y is checked only after conversion to
            // millimetres, to six decimal places.
            Assert.Equal(2016, media.GetDimension().at(0));
            Assert.Equal(508.0, media.GetDimensionYMM(), 6);

            JDFColor jdfPaper = media.GetColor();
            Assert.Equal("ISO 12647-2 PT1", jdfPaper.GetColorBook());
            // Lab colours and measurement conditions compare by value, so newly built objects can
            // serve as expected values; RuleTests pins down those equality rules.
            Assert.Equal(JDFLabColor.Create(95, 0, -2), jdfPaper.GetLabColor());
            Assert.Equal(new JDFColorMeasurementConditions(JDFAutoColorMeasurementConditions.EnumIllumination.Illumination_D50, 2,
                JDFAutoColorMeasurementConditions.EnumMeasurementFilter.MeasurementFilter_None,
                JDFAutoColorMeasurementConditions.EnumWhiteBase.WhiteBase_Absolute), jdfPaper.GetColorMeasurementConditions());
        }

        [Fact]
        public void SheetColorBars()
        {
            JDFSheet sheet = ParseSample().GetSheet();
            JDFColorControlStrip[] gripperStrips = sheet.GetFrontSurface().GetGripperColorControlStrips();
            // Strip centres and sizes are in millimetres and compared to a set number of decimal
            // places.
            Assert.Equal("GripperStrip", gripperStrips[0].GetStripType());
            Assert.Equal(355.6, gripperStrips[0].GetCenterX(), 6);
            Assert.Equal(10.0, gripperStrips[0].GetCenterY(), 2);
            Assert.Equal(635.0, gripperStrips[0].GetSizeX(), 6);
            Assert.Equal("GripperDensity", gripperStrips[1].GetStripType());
            JDFColorControlStrip[] tailStrips = sheet.GetFrontSurface().GetTailColorControlStrips();
            // An absent strip stays in its slot as a null entry, so the present tail strip keeps
            // index 1.
            Assert.True(tailStrips[0].IsNull());
            Assert.Equal("TailStrip", tailStrips[1].GetStripType());
            Assert.Equal(495.0, tailStrips[1].GetCenterY(), 2);
            Assert.Equal(180, tailStrips[1].GetRotation());
            // The sample has no back surface, which comes back as a surface whose IsNull is true.
            Assert.True(sheet.GetBackSurface().IsNull());
        }

        [Fact]
        public void Colorants()
        {
            JDFColorantControlEx colorants = ParseSample().GetColorantControlEx();
            Assert.Equal("Cyan", colorants.GetColorant(0).GetColorName());
            // Index 4 holds a spot colour with its own colour book and measurement conditions, and
            // indices 5 and 6 hold none.
            JDFColor jdfSpot = colorants.GetColorant(4);
            Assert.Equal("Corporate Red", jdfSpot.GetColorName());
            Assert.Equal("House Spot Guide", jdfSpot.GetColorBook());
            Assert.Equal(JDFLabColor.Create(48.5, 70.25, 40), jdfSpot.GetLabColor());
            Assert.Equal(new JDFColorMeasurementConditions(JDFAutoColorMeasurementConditions.EnumIllumination.Illumination_D65, 10,
                JDFAutoColorMeasurementConditions.EnumMeasurementFilter.MeasurementFilter_Pol,
                JDFAutoColorMeasurementConditions.EnumWhiteBase.WhiteBase_Absolute), jdfSpot.GetColorMeasurementConditions());
            Assert.True(colorants.GetColorant(5).IsNull());
            Assert.True(colorants.GetColorant(6).IsNull());
        }

        [Fact]
        public void ZonesPerColorant()
        {
            JDFDocEx jdfDoc = ParseSample();
            // IsZoneEnabled works per colorant with a zero-based zone, so with 8 zones index 8 is
            // already past the end.
            Assert.False(jdfDoc.IsZoneEnabled(0, 0));
            Assert.True(jdfDoc.IsZoneEnabled(0, 1));
            Assert.True(jdfDoc.IsZoneEnabled(4, 5));
            // Both out-of-range cases throw the same exception type, and only the message tells
            // whether the colorant index or the zone index was out of range.
            IndexOutOfRangeException exception = Assert.Throws<IndexOutOfRangeException>(() => jdfDoc.IsZoneEnabled(6, 0));
            Assert.Equal("JDF does not contain a colorant for this index.", exception.Message);
            exception = Assert.Throws<IndexOutOfRangeException>(() => jdfDoc.IsZoneEnabled(0, 8));
            Assert.Equal("JDF does not contain zone data for this index.", exception.Message);
        }
    }
}
