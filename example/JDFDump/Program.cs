/*
 * Command-line dump of a JDF job: Main parses the one file named on the command line with
 * JDFDocEx. It then prints the job ID, press settings, media, ink zone profile, each identified
 * colorant with its per-zone enable flags, and the colour control strips of both sheet surfaces.
 * DescribeColor formats a colour and its measurement conditions for both the paper line and the
 * colorant lines. DescribeSurface hands each edge's strip array to DescribeStrips. The usage and
 * parse-failure messages go to standard error and everything else to standard output.
 */
using System;
using System.Text;

using AlraLio.JDF;

namespace JDFDump
{
    /// <summary>
    /// JDFDump file.jdf: prints what JDFDocEx reads from a JDF file.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Exit codes are 2 for a wrong argument count, 1 when parsing fails and 0 after a full
        /// dump.
        /// </summary>
        public static int Main(string[] strarrArgs)
        {
            if (strarrArgs.Length != 1)
            {
                Console.Error.WriteLine("usage: JDFDump <file.jdf>");
                return 2;
            }

            JDFDocEx jdfDoc = new JDFDocEx();
            // Passing true makes Parse reject a well-formed file whose root element is not JDF, as
            // ParseFailsWithTheReason shows; after a failure GetLastError holds the reason.
            if (!jdfDoc.Parse(strarrArgs[0], true))
            {
                Console.Error.WriteLine("Parse failed: " + jdfDoc.GetLastError());
                return 1;
            }

            Console.WriteLine("Job ID: " + jdfDoc.GetJobID());

            JDFConventionalPrintingParams cpp = jdfDoc.GetConventionalPrintingParams();
            StringBuilder strbufModules = new StringBuilder();
            // The loop runs over all MAX_INKS slots rather than the module count;
            // IsPrintingModuleUsed answers 0 for indices outside its flag data, so the extra slots
            // add nothing.
            for (int iModule = 0; iModule < JDFDocEx.MAX_INKS; iModule++)
            {
                if (cpp.IsPrintingModuleUsed(iModule) != 0)
                    strbufModules.Append(" " + iModule);
            }
            Console.WriteLine("Press: sheet lay " + cpp.GetSheetLay() + ", work style " + cpp.GetWorkStyle()
                + ", printing type " + cpp.GetPrintingType() + ", total units " + cpp.GetTotalPrintingUnits()
                + ", perfecting module " + cpp.GetPerfectingModule() + ", modules used:" + strbufModules);

            JDFMediaEx media = jdfDoc.GetMediaEx();
            // Dimension is in points, and the millimetre values match 25.4/72 mm per point: 2016 x
            // 1440 pt gives 711.2 x 508 mm.
            Console.WriteLine("Media: colour " + media.GetColorName() + ", type " + media.GetMediaType()
                + ", brightness " + media.GetBrightness() + ", grade " + media.GetGrade()
                + ", dimension " + media.GetDimension().at(0) + " x " + media.GetDimension().at(1) + " pt = "
                + media.GetDimensionXMM() + " x " + media.GetDimensionYMM() + " mm");
            Console.WriteLine("Paper colour: " + DescribeColor(media.GetColor()));

            JDFInkZoneProfile izp = jdfDoc.GetInkZoneProfile();
            StringBuilder strbufZones = new StringBuilder();
            // GetInkZoneOneBased counts from 1, so the loop runs from 1 to N inclusive; asking for
            // 0 or N+1 throws IndexOutOfRangeException.
            for (int iZone = 1; iZone <= izp.GetNumberOfZones(); iZone++)
                strbufZones.Append(" " + izp.GetInkZoneOneBased(iZone));
            Console.WriteLine("Ink zones: width " + izp.GetZoneWidth() + ", " + izp.GetNumberOfZones() + " zones, enabled:" + strbufZones);

            JDFColorantControlEx colorants = jdfDoc.GetColorantControlEx();
            for (int iColorant = 0; iColorant < JDFDocEx.MAX_INKS; iColorant++)
            {
                JDFColor jdfColor = colorants.GetColorant(iColorant);
                // GetColorant returns a null colour for indices outside its list and for entries
                // lacking a name or colour book. Skipping those also keeps IsZoneEnabled away from
                // indices such as 6 in the sample, where it throws.
                if (jdfColor.IsNull())
                    continue;

                StringBuilder strbufEnabled = new StringBuilder();
                // Unlike GetInkZoneOneBased above, IsZoneEnabled takes a zero-based zone, hence 0
                // to N-1 here.
                for (int iZone = 0; iZone < izp.GetNumberOfZones(); iZone++)
                    strbufEnabled.Append(jdfDoc.IsZoneEnabled(iColorant, iZone) ? " 1" : " 0");
                Console.WriteLine("Colorant " + iColorant + ": " + DescribeColor(jdfColor) + ", zones:" + strbufEnabled);
            }

            JDFSheet sheet = jdfDoc.GetSheet();
            DescribeSurface("Front", sheet.GetFrontSurface());
            DescribeSurface("Back", sheet.GetBackSurface());
            return 0;
        }

        /// <summary>
        /// Puts name, colour book, the three Lab components and all four measurement conditions on
        /// one line.
        /// </summary>
        private static string DescribeColor(JDFColor jdfColor)
        {
            JDFLabColor labColor = jdfColor.GetLabColor();
            JDFColorMeasurementConditions cmc = jdfColor.GetColorMeasurementConditions();
            return jdfColor.GetColorName() + " (" + jdfColor.GetColorBook() + "), Lab "
                + labColor.at(0) + " " + labColor.at(1) + " " + labColor.at(2) + ", " + cmc.GetIllumination()
                + " observer " + cmc.GetObserver() + " " + cmc.GetMeasurementFilter() + " " + cmc.GetWhiteBase();
        }

        /// <summary>
        /// A missing surface prints a single "none" line; otherwise the gripper strips are printed
        /// before the tail strips.
        /// </summary>
        private static void DescribeSurface(string strSide, JDFSurface surface)
        {
            if (surface.IsNull())
            {
                Console.WriteLine(strSide + " surface: none");
                return;
            }

            DescribeStrips(strSide + " gripper", surface.GetGripperColorControlStrips());
            DescribeStrips(strSide + " tail", surface.GetTailColorControlStrips());
        }

        private static void DescribeStrips(string strEdge, JDFColorControlStrip[] strips)
        {
            for (int iStrip = 0; iStrip < strips.Length; iStrip++)
            {
                JDFColorControlStrip strip = strips[iStrip];
                // An array can hold null strips between present ones, as the sample's first tail
                // strip shows, so each slot is printed under its own index instead of being
                // compacted.
                if (strip.IsNull())
                {
                    Console.WriteLine(strEdge + " strip " + iStrip + ": none");
                    continue;
                }
                Console.WriteLine(strEdge + " strip " + iStrip + ": " + strip.GetStripType() + ", centre "
                    + strip.GetCenterX() + " " + strip.GetCenterY() + " mm, rotation " + strip.GetRotation()
                    + ", size " + strip.GetSizeX() + " x " + strip.GetSizeY() + " mm");
            }
        }
    }
}
