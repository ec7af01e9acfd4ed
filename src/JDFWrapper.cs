/*
 * Wraps a native JDF library so managed code can read one print job from a JDF file. The
 * constructor initialises the library. Parse has the library read a file and copy the job's data
 * into m_tJDFData, a single struct laid out sequentially. The getters then turn parts of that
 * struct into managed objects: ink zones, printing parameters, media, sheet surfaces and
 * colorants. InitStructure allocates every fixed-size array and sets each iStructVersion to its
 * struct's marshalled size before the native call. Colour control strips are kept only when named
 * and placed near an edge, and empty results become shared null objects.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using AlraLio.Utility;

namespace AlraLio.JDF
{
    public class JDFDocEx
    {
        /// <summary>
        /// Character count of every inline name buffer. It is used as the SizeConst of each name
        /// array, so changing it changes the marshalled struct layout, which must stay equal to the
        /// native side's.
        /// </summary>
        public const int MAX_NAME_LENGTH = 256;
        /// <summary>
        /// Number of colorant slots and of printing-module flags. JDFDATA has exactly sixteen fixed
        /// colorant fields and GetColorantData switches over the same sixteen, so changing this
        /// constant alone does not add or remove slots.
        /// </summary>
        public const int MAX_INKS = 16;
        /// <summary>
        /// Length of each per-zone flag array, in the press data and in every colorant. Zone
        /// indexes are further limited by the press data's iNumZones.
        /// </summary>
        public const int MAX_ZONES = 80;
        /// <summary>
        /// Width in millimetres of the band along each Y edge of the sheet where
        /// IsValidColorBarLocation accepts a colour bar centre.
        /// </summary>
        public const double MAX_CB_DISTANCEMM_Y_FROM_EDGE = 38.1;

        /// <summary>
        /// Throws JDFException carrying the native error text when the library fails to initialise,
        /// so a constructed object always has a library that reported success.
        /// </summary>
        public JDFDocEx()
        {
            // Init is virtual, so a derived override runs here, before the derived class's own
            // constructor body.
            if (!Init())
                throw new JDFException(this.GetLastError());
        }

        ~JDFDocEx()
        {
        }

        /// <summary>
        /// Prepares the managed struct first, then returns the native initialisation result; false
        /// makes the constructor throw.
        /// </summary>
        protected virtual bool Init()
        {
            InitStructure();
            return JDFInit();
        }

        protected virtual bool Exit()
        {
            return JDFExit();
        }

        /// <summary>
        /// Parses with bEraseEmpty and bDoNamespaces both true.
        /// </summary>
        public bool Parse(string strFileSpec, bool bValidate)
        {
            return Parse(strFileSpec, bValidate, true, true);
        }

        /// <summary>
        /// Parses with bDoNamespaces true.
        /// </summary>
        public bool Parse(string strFileSpec, bool bValidate, bool bEraseEmpty)
        {
            return Parse(strFileSpec, bValidate, bEraseEmpty, true);
        }

        /// <summary>
        /// Runs two native steps in order: JDFParse reads the file, then GetJobData copies the
        /// parsed job into m_tJDFData. It returns false if either step fails, and GetLastError then
        /// supplies the native message. Every getter reads m_tJDFData, so they reflect the data
        /// only after a call that returned true.
        /// </summary>
        public bool Parse(string strFileSpec, bool bValidate, bool bEraseEmpty, bool bDoNamespaces)
        {
            if (!JDFParse(strFileSpec, bValidate, bEraseEmpty, bDoNamespaces))
            {
                return false;
            }
            // Without this step the getters would still see the values InitStructure left, not the
            // parsed job.
            if (!GetJobData())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the native library for its last error text, filled into a managed buffer.
        /// </summary>
        public String GetLastError()
        {   
            // The buffer's capacity is passed as the limit, so the native side writes at most 2048
            // characters.
            const int nChars = 2048;
            StringBuilder strbufLastError = new StringBuilder(nChars);
            JDFGetLastError(strbufLastError, strbufLastError.Capacity);
            return strbufLastError.ToString();
        }

        /// <summary>
        /// Turns the fixed 256-character job name buffer into a string.
        /// </summary>
        public String GetJobID()
        {
            return Format.FormatCharacterArray(m_tJDFData.szJobName);
        }

        /// <summary>
        /// The single struct filled by JDFGetJobData and read by every getter; InitStructure must
        /// prepare it before any native call that marshals it.
        /// </summary>
        private JDFDATA m_tJDFData;

        /// <summary>
        /// Passes all MAX_ZONES zone flags of the press data, while iNumZones bounds which of them
        /// JDFInkZoneProfile will hand out.
        /// </summary>
        public JDFInkZoneProfile GetInkZoneProfile()
        {
            return new JDFInkZoneProfile(
                            m_tJDFData.tPressData.dZoneWidth,
                            m_tJDFData.tPressData.iNumZones,
                            m_tJDFData.tPressData.bEnabled);
        }

        /// <summary>
        /// The native integers are cast straight to the enums. A C# cast does not check the value,
        /// so a number with no named member passes through unchanged.
        /// </summary>
        public JDFConventionalPrintingParams GetConventionalPrintingParams()
        {
            return new JDFConventionalPrintingParams(
                            (ESheetLay)(m_tJDFData.tSheetData.iAlignment),
                            (EWorkStyle)(m_tJDFData.tPressData.eWorkStyle),
                            (EPrintingType)(m_tJDFData.tPressData.ePrintingType),
                            m_tJDFData.tPressData.iNumPrintModules,
                            m_tJDFData.tPressData.bPrintingModuleEnabled,
                            m_tJDFData.tPressData.iPerfectingModule);
        }

        /// <summary>
        /// Builds the media from the sheet data. The sheet name serves as the colour name, the
        /// sheet size stays in points, and the paper's L*a*b values plus measurement conditions
        /// become a JDFColor.
        /// </summary>
        public JDFMediaEx GetMediaEx()
        {
            String strColorName = Format.FormatCharacterArray(m_tJDFData.tSheetData.szName);
            JDFAutoMedia.EnumMediaType eMediaType = 
                (JDFAutoMedia.EnumMediaType)(m_tJDFData.tSheetData.eMediaType);

            JDFXYPair xySheetSize = new JDFXYPair(m_tJDFData.tSheetData.dSheetWidth, m_tJDFData.tSheetData.dSheetHeight);

            String strBookName  = Format.FormatCharacterArray(m_tJDFData.tSheetData.szBookName);
            String strMediaType = Format.FormatCharacterArray(m_tJDFData.tSheetData.szMediaType);

            JDFColorMeasurementConditions cmcConditions;
            cmcConditions = new JDFColorMeasurementConditions(
                                    (JDFAutoColorMeasurementConditions.EnumIllumination)m_tJDFData.tSheetData.eIllumination, 
                                    m_tJDFData.tSheetData.iObserver,
                                    (JDFAutoColorMeasurementConditions.EnumMeasurementFilter)m_tJDFData.tSheetData.eMeasurementFilter, 
                                    (JDFAutoColorMeasurementConditions.EnumWhiteBase)m_tJDFData.tSheetData.eWhiteBase);

            // The paper colour has no neutral density field, so -1 is passed in its place, whereas
            // colorants pass their dNeutralDensity.
            JDFColor jdfColor = JDFColor.Create(
                                    strColorName,
                                    strBookName,
                                    strMediaType,
                                    -1,
                                    m_tJDFData.tSheetData.tPaperLAB.L, 
                                    m_tJDFData.tSheetData.tPaperLAB.a, 
                                    m_tJDFData.tSheetData.tPaperLAB.b, 
                                    cmcConditions);

            return new JDFMediaEx(
                            strColorName,
                            eMediaType,
                                m_tJDFData.tSheetData.dBrightness,
                                m_tJDFData.tSheetData.iGrade,
                                xySheetSize,
                            jdfColor);
        }

        /// <summary>
        /// Builds the front surface and then the back surface, each from its four colour bar slots.
        /// Either side may come back as the null surface when none of its strips is usable.
        /// </summary>
        public JDFSheet GetSheet()
        {
            JDFSurface surfaceFront = GenerateJDFFrontSurface();
            JDFSurface surfaceBack = GenerateJDFBackSurface();

            return new JDFSheet(surfaceFront, surfaceBack);
        }

        /// <summary>
        /// Converts every one of the sixteen colorant slots in index order, including slots whose
        /// name is empty. The array index therefore equals the colorant index used by
        /// IsZoneEnabled.
        /// </summary>
        public JDFColorantControlEx GetColorantControlEx()
        {
            JDFColor[] jdfColors = new JDFColor[JDFDocEx.MAX_INKS];

            for (int iColorantIndex = 0; iColorantIndex < JDFDocEx.MAX_INKS; iColorantIndex++)
            {			
                // Returns a copy of the struct, but its arrays still refer to the arrays held in
                // m_tJDFData.
                JDFCOLORANTDATA tJDFColorantData = GetColorantData(iColorantIndex);

                jdfColors[iColorantIndex] = GenerateJDFColor(tJDFColorantData);
            }

            return new JDFColorantControlEx(jdfColors);
        }

        /// <summary>
        /// Reports whether a colorant's zone flag is on. The colorant must have a non-empty name,
        /// and the zone must be below the press's iNumZones.
        /// </summary>
        public bool IsZoneEnabled(Int32 iColorantIndex, Int32 iZoneIndex)
        {
            // An index outside 0 to 15 does not reach the false branch. GetColorantData throws
            // first, with the message "JDF invalid colorant index."
            if (IsColorantIndexValid(iColorantIndex) == false)
            {
                throw new IndexOutOfRangeException("JDF does not contain a colorant for this index.");
            }

            // A zone index outside 0 to the file's number of zones - 1 throws here.
            if (IsZoneIndexValid(iColorantIndex, iZoneIndex) == false)
            {
                throw new IndexOutOfRangeException("JDF does not contain zone data for this index.");
            }

            // Only a flag of exactly 1 counts as enabled. For example, a stored 0 or 2 both return
            // false.
            if (GetColorantData(iColorantIndex).bEnabled[iZoneIndex] == 1)
                return true;

            return false;
        }


        /***************************************
        * Implementation of protected routines *
        ***************************************/

        protected void InitStructure()
        {
            // Every ByValArray field is allocated at its SizeConst length before marshalling, so
            // each array matches the inline size declared for it.
            m_tJDFData.szJobName = new Char[MAX_NAME_LENGTH];
            // Marshal.SizeOf measures the struct's marshalled layout in bytes, not the managed
            // object, so the value is the same whether or not the nested arrays are set yet.
            m_tJDFData.iStructVersion = Marshal.SizeOf(m_tJDFData);

            // All eight colour bar slots, front and back, gripper and tail, get the same name
            // buffer and size stamp.
            m_tJDFData.tColorbarDataFrontGripper0.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataFrontGripper0.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataFrontGripper0);

            m_tJDFData.tColorbarDataFrontGripper1.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataFrontGripper1.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataFrontGripper1);

            m_tJDFData.tColorbarDataFrontTail0.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataFrontTail0.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataFrontTail0);

            m_tJDFData.tColorbarDataFrontTail1.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataFrontTail1.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataFrontTail1);

            m_tJDFData.tColorbarDataBackGripper0.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataBackGripper0.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataBackGripper0);

            m_tJDFData.tColorbarDataBackGripper1.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataBackGripper1.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataBackGripper1);

            m_tJDFData.tColorbarDataBackTail0.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataBackTail0.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataBackTail0);

            m_tJDFData.tColorbarDataBackTail1.wszColorbarName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tColorbarDataBackTail1.iStructVersion = Marshal.SizeOf(m_tJDFData.tColorbarDataBackTail1);

            // Passed by ref so the allocations land in the field itself; passing by value would
            // only change a copy.
            InitColorantData(ref m_tJDFData.tColorantData0);
            InitColorantData(ref m_tJDFData.tColorantData1);
            InitColorantData(ref m_tJDFData.tColorantData2);
            InitColorantData(ref m_tJDFData.tColorantData3);
            InitColorantData(ref m_tJDFData.tColorantData4);
            InitColorantData(ref m_tJDFData.tColorantData5);
            InitColorantData(ref m_tJDFData.tColorantData6);
            InitColorantData(ref m_tJDFData.tColorantData7);
            InitColorantData(ref m_tJDFData.tColorantData8);
            InitColorantData(ref m_tJDFData.tColorantData9);
            InitColorantData(ref m_tJDFData.tColorantData10);
            InitColorantData(ref m_tJDFData.tColorantData11);
            InitColorantData(ref m_tJDFData.tColorantData12);
            InitColorantData(ref m_tJDFData.tColorantData13);
            InitColorantData(ref m_tJDFData.tColorantData14);
            InitColorantData(ref m_tJDFData.tColorantData15);
            
            // One flag per zone and one per printing module, sized to the inline arrays of
            // JDFPRESSDATA.
            m_tJDFData.tPressData.bEnabled = new Int32[MAX_ZONES];
            m_tJDFData.tPressData.bPrintingModuleEnabled = new Int32[MAX_INKS];
            m_tJDFData.tPressData.iStructVersion = Marshal.SizeOf(m_tJDFData.tPressData);

            m_tJDFData.tSheetData.szName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tSheetData.szBookName = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tSheetData.szMediaType = new Char[MAX_NAME_LENGTH];
            m_tJDFData.tSheetData.iStructVersion  = Marshal.SizeOf(m_tJDFData.tSheetData);
        }

        /// <summary>
        /// Allocates the three name buffers and the zone flags of one colorant, then stamps the
        /// struct's marshalled size.
        /// </summary>
        private void InitColorantData(ref JDFCOLORANTDATA tColorantData)
        {
            tColorantData.wszName = new Char[MAX_NAME_LENGTH];
            tColorantData.wszBookName = new Char[MAX_NAME_LENGTH];
            tColorantData.wszMediaType = new Char[MAX_NAME_LENGTH];
            tColorantData.bEnabled = new Int32[MAX_ZONES];
            tColorantData.iStructVersion = Marshal.SizeOf(tColorantData);
        }

        /// <summary>
        /// The struct goes by ref, so the native call writes straight into m_tJDFData.
        /// </summary>
        private bool GetJobData()
        {
            return JDFGetJobData(ref m_tJDFData);
        }

        /// <summary>
        /// Converts one colorant slot into a JDFColor. It uses the slot's name, book, media type,
        /// neutral density, L*a*b values and measurement conditions, and casts the condition
        /// integers to the generated enums.
        /// </summary>
        private JDFColor GenerateJDFColor(JDFCOLORANTDATA tjdfColorant)
        {
            String strBookName  = Format.FormatCharacterArray(tjdfColorant.wszBookName);
            String strMediaType = Format.FormatCharacterArray(tjdfColorant.wszMediaType);

            JDFColorMeasurementConditions cmcConditions;
            cmcConditions = new JDFColorMeasurementConditions
                            (
                                (JDFAutoColorMeasurementConditions.EnumIllumination)
                                tjdfColorant.eIllumination,
                                tjdfColorant.iObserver,
                                (JDFAutoColorMeasurementConditions.EnumMeasurementFilter)
                                tjdfColorant.eMeasurementFilter,
                                (JDFAutoColorMeasurementConditions.EnumWhiteBase)
                                tjdfColorant.eWhiteBase
                            );

            // Goes through GetColorantName for the name, which is the same conversion
            // IsColorantIndexValid uses to decide whether a slot is filled.
            return JDFColor.Create
            (
                GetColorantName(tjdfColorant.wszName),
                strBookName,
                strMediaType,
                tjdfColorant.dNeutralDensity,
                tjdfColorant.tLAB.L,
                tjdfColorant.tLAB.a,
                tjdfColorant.tLAB.b,
                cmcConditions
            );
        }

        /// <summary>
        /// Maps 0 to 15 onto the sixteen fixed fields, which a sequential struct cannot index
        /// directly, and throws IndexOutOfRangeException for any other value. It returns the struct
        /// by value.
        /// </summary>
        private JDFCOLORANTDATA GetColorantData(Int32 iColorantIndex)
        {
            switch (iColorantIndex)
            {
                case 0: return m_tJDFData.tColorantData0;
                case 1: return m_tJDFData.tColorantData1;
                case 2: return m_tJDFData.tColorantData2;
                case 3: return m_tJDFData.tColorantData3;
                case 4: return m_tJDFData.tColorantData4;
                case 5: return m_tJDFData.tColorantData5;
                case 6: return m_tJDFData.tColorantData6;
                case 7: return m_tJDFData.tColorantData7;
                case 8: return m_tJDFData.tColorantData8;
                case 9: return m_tJDFData.tColorantData9;
                case 10: return m_tJDFData.tColorantData10;
                case 11: return m_tJDFData.tColorantData11;
                case 12: return m_tJDFData.tColorantData12;
                case 13: return m_tJDFData.tColorantData13;
                case 14: return m_tJDFData.tColorantData14;
                case 15: return m_tJDFData.tColorantData15;
            }

            throw new IndexOutOfRangeException("JDF invalid colorant index.");
        }

        /// <summary>
        /// A slot counts as present only when its name converts to a non-empty string.
        /// </summary>
        private bool IsColorantIndexValid(Int32 iColorantIndex)
        {
            if (GetColorantName(GetColorantData(iColorantIndex).wszName).Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The colorant index is not used: the zone count comes from the press data and applies to
        /// every colorant alike. For example, with 36 zones, 0 to 35 pass and 36 fails.
        /// </summary>
        private bool IsZoneIndexValid(Int32 iColorantIndex, Int32 iZoneIndex)
        {
            return (iZoneIndex >= 0) && (iZoneIndex < m_tJDFData.tPressData.iNumZones);
        }

        private String GetColorantName(Char[] wszName)
        {
            return Format.FormatCharacterArray(wszName);
        }

        /// <summary>
        /// The front side reads only the four front colour bar slots.
        /// </summary>
        private JDFSurface GenerateJDFFrontSurface()
        {
            JDFColorControlStrip jccsGripper0 = GenerateColorControlStrip(m_tJDFData.tColorbarDataFrontGripper0);
            JDFColorControlStrip jccsGripper1 = GenerateColorControlStrip(m_tJDFData.tColorbarDataFrontGripper1);
            JDFColorControlStrip jccsTail0 = GenerateColorControlStrip(m_tJDFData.tColorbarDataFrontTail0);
            JDFColorControlStrip jccsTail1 = GenerateColorControlStrip(m_tJDFData.tColorbarDataFrontTail1);

            return GenerateJDFSurface(jccsGripper0, jccsGripper1, jccsTail0, jccsTail1);
        }

        /// <summary>
        /// Same as the front, using the four back slots.
        /// </summary>
        private JDFSurface GenerateJDFBackSurface()
        {
            JDFColorControlStrip jccsGripper0 = GenerateColorControlStrip(m_tJDFData.tColorbarDataBackGripper0);
            JDFColorControlStrip jccsGripper1 = GenerateColorControlStrip(m_tJDFData.tColorbarDataBackGripper1);
            JDFColorControlStrip jccsTail0 = GenerateColorControlStrip(m_tJDFData.tColorbarDataBackTail0);
            JDFColorControlStrip jccsTail1 = GenerateColorControlStrip(m_tJDFData.tColorbarDataBackTail1);

            return GenerateJDFSurface(jccsGripper0, jccsGripper1, jccsTail0, jccsTail1);
        }

        /// <summary>
        /// Returns the shared null surface only when all four strips are null. If at least one is
        /// usable, a real surface is built, with the null strips kept in their positions.
        /// </summary>
        private JDFSurface GenerateJDFSurface(JDFColorControlStrip ccsGripper0, JDFColorControlStrip ccsGripper1, JDFColorControlStrip ccsTail0, JDFColorControlStrip ccsTail1)
        {
            if (ccsGripper0.IsNull() && ccsGripper1.IsNull() && ccsTail0.IsNull() && ccsTail1.IsNull())
            {
                return JDFSurface.GetNull();
            }

            return new JDFSurface(ccsGripper0, ccsGripper1, ccsTail0, ccsTail1, true);
        }

        /// <summary>
        /// Yields the null strip when the name is empty or the Y centre fails
        /// IsValidColorBarLocation. Otherwise it passes the centre, rotation and size through
        /// unchanged.
        /// </summary>
        private JDFColorControlStrip GenerateColorControlStrip(JDFCOLORBARDATA tJDFColorBarData)
        {
            String strColorBarName = Format.FormatCharacterArray(tJDFColorBarData.wszColorbarName);
            if (strColorBarName.Length == 0 || !IsValidColorBarLocation(tJDFColorBarData.dColorbarCenterY))
            {
                return JDFColorControlStrip.GetNull();
            }

            return new JDFColorControlStrip(
                                                    strColorBarName,
                tJDFColorBarData.dColorbarCenterX,
                tJDFColorBarData.dColorbarCenterY,
                tJDFColorBarData.dColorbarRotation,
                tJDFColorBarData.dColorbarSizeX,
                tJDFColorBarData.dColorbarSizeY);
        }

        /// <summary>
        /// Accepts a Y centre only within MAX_CB_DISTANCEMM_Y_FROM_EDGE of either edge. For a 700
        /// mm sheet, Y from 0 to 38.1 or from 661.9 to 700 passes, while 350, -1 and 701 fail.
        /// </summary>
        private bool IsValidColorBarLocation(double dCBLocationY)
        {
            // Y must lie on the sheet, from 0 up to the sheet height, which is turned from points
            // into millimetres, the unit of Y.
            double dSheetHeightMM = (m_tJDFData.tSheetData.dSheetHeight / JDFMediaEx.PointsPerInch) * Units.MMPerInch;
            if (dCBLocationY < 0 || dCBLocationY > dSheetHeightMM)
            {
                return false;
            }

            // Both bounds are strict, so a Y exactly 38.1 mm from an edge is still accepted.
            if (dCBLocationY > MAX_CB_DISTANCEMM_Y_FROM_EDGE && dCBLocationY < (dSheetHeightMM - MAX_CB_DISTANCEMM_Y_FROM_EDGE))
            {
                return false;
            }

            return true;
        }


        /************
        * Internals *
        ************/

        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)] 
            private struct JDFDATA
        {
            /// <summary>
            /// Set by InitStructure to the marshalled byte size of the whole struct, nested structs
            /// and arrays included.
            /// </summary>
            public Int32	iStructVersion;						// Initialized through wrapper
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public Char[]	szJobName;							// Job Name

            /// <summary>
            /// Sequential layout with Pack=1 means field order and sizes here must mirror the
            /// native struct exactly; reordering or resizing any field shifts every later field.
            /// </summary>
            public JDFPRESSDATA tPressData;

            public JDFCOLORBARDATA tColorbarDataFrontGripper0;		// Position of 1st color control strip nearest gripper
            public JDFCOLORBARDATA tColorbarDataFrontGripper1;		// Position of 2nd color control strip nearest gripper
            public JDFCOLORBARDATA tColorbarDataFrontTail0;		// Position of 1st color control strip nearest tail
            public JDFCOLORBARDATA tColorbarDataFrontTail1;		// Position of 2nd color control strip nearest tail
            public JDFCOLORBARDATA tColorbarDataBackGripper0;		// Position of 1st color control strip nearest gripper
            public JDFCOLORBARDATA tColorbarDataBackGripper1;		// Position of 2nd color control strip nearest gripper
            public JDFCOLORBARDATA tColorbarDataBackTail0;		// Position of 1st color control strip nearest tail
            public JDFCOLORBARDATA tColorbarDataBackTail1;		// Position of 2nd color control strip nearest tail

            /// <summary>
            /// Sixteen separate fields rather than one array, reached through GetColorantData and
            /// prepared one by one in InitStructure.
            /// </summary>
            public JDFCOLORANTDATA tColorantData0;
            public JDFCOLORANTDATA tColorantData1;
            public JDFCOLORANTDATA tColorantData2;
            public JDFCOLORANTDATA tColorantData3;
            public JDFCOLORANTDATA tColorantData4;
            public JDFCOLORANTDATA tColorantData5;
            public JDFCOLORANTDATA tColorantData6;
            public JDFCOLORANTDATA tColorantData7;
            public JDFCOLORANTDATA tColorantData8;
            public JDFCOLORANTDATA tColorantData9;
            public JDFCOLORANTDATA tColorantData10;
            public JDFCOLORANTDATA tColorantData11;
            public JDFCOLORANTDATA tColorantData12;
            public JDFCOLORANTDATA tColorantData13;
            public JDFCOLORANTDATA tColorantData14;
            public JDFCOLORANTDATA tColorantData15;

            /// <summary>
            /// Sheet height in this struct is in points and is converted to millimetres before
            /// colour bar checks.
            /// </summary>
            public JDFSHEETDATA tSheetData;
        }

        /// <summary>
        /// Press-wide data: the zone count and flags used by IsZoneIndexValid and the ink zone
        /// profile, plus the printing module values passed to JDFConventionalPrintingParams.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)] 
            private struct JDFPRESSDATA
        {
            public Int32		iStructVersion;						// Initialized through wrapper
            public Int32		iNumZones;							// Number of valid ZONES
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_ZONES)]
            public Int32[]		bEnabled;							// Flag for valid ZONES
            public double		dZoneWidth;							// Width between ZONES
            public Int32		bZonesAscending;					// TRUE if 1st ZONE is nearest gripper
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_INKS)]
            public Int32[]		bPrintingModuleEnabled;				// Flag for valid PrintingModules
            public Int32		iPerfectingModule;					// PerfectingModule
            public Int32		ePrintingType;						// Printing type
            public Int32        eWorkStyle;                       // Work style
            public Int32		iNumPrintModules;					// Number of printing modules
        }

        /// <summary>
        /// One colour control strip slot. Its name decides whether the slot is used, and its centre
        /// Y decides whether the position is accepted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)] 
            private struct JDFCOLORBARDATA
        {
            public Int32		iStructVersion;						// Initialized through wrapper
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public Char[]	    wszColorbarName;					// ColorbarName
            public double		dColorbarCenterX;					// X position in millimeters of ColorbarCenter
            public double		dColorbarCenterY;					// Y position in millimeters of ColorbarCenter
            public double		dColorbarRotation;					// Rotation of colorbar in degrees
            public double		dColorbarSizeX;						// X dimension of colorbar
            public double		dColorbarSizeY;						// Y dimension of colorbar
        }

        /// <summary>
        /// One colorant slot. With CharSet.Unicode each name character marshals as two bytes, so
        /// each name buffer takes 512 bytes inline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)] 
            private struct JDFCOLORANTDATA
        {
            public Int32		iStructVersion;						// Initialized through wrapper
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public Char[]	    wszName;							// Colorant name: cyan, magenta, ...
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public Char[]	    wszBookName;						// Color specification name: book name
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public Char[]	    wszMediaType;		                // Media Type
            public double		dNeutralDensity;					// Neutral density
            public JDFCIELABCOORD tLAB;                             // LAB color
            /// <summary>
            /// Per-zone flags for this colorant. IsZoneEnabled reads them, but bounds the index by
            /// the press's iNumZones.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_ZONES)]
            public Int32[]		bEnabled;							// Flags for all of the defined ZONES on the Printing module
            public Int32        eIllumination;                  // Illumination
            public Int32        iObserver;                      // Observer
            public Int32        eMeasurementFilter;             // Measurement filter
            public Int32        eWhiteBase;                     // White base
        }

        /// <summary>
        /// Sheet data used for the media and the colour bar checks. Width and height are in points,
        /// as ConvertPointsToMM in JDFMediaEx assumes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
            private struct JDFSHEETDATA
        {
            public Int32        iStructVersion;                  // Initialized through wrapper
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public char[]       szName;                          // Sheet name
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public char[]       szBookName;                      // Sheet book name
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=JDFDocEx.MAX_NAME_LENGTH)]
			public char[]       szMediaType;                     // Media Type
            public Int32        eMediaType;                  // Media type
            public Int32        iGrade;                      // Media grade
            public double       dBrightness;                 // Brightness value
            public double       dSheetWidth;                 // Sheet width
            public double       dSheetHeight;                // Sheet height
            public Int32        iAlignment;                      // Sheet alignment
            public JDFCIELABCOORD tPaperLAB;                   // Paper L*a*b value
            public Int32        eIllumination;                  // Illumination
            public Int32        iObserver;                      // Observer
            public Int32        eMeasurementFilter;             // Measurement filter
            public Int32        eWhiteBase;                     // White base
        }

        /// <summary>
        /// Three doubles in L, a, b order, with no version field, embedded directly in the colorant
        /// and sheet structs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)]
            private struct JDFCIELABCOORD
        {
            public double L;
            public double a;
            public double b;
        }

        /// <summary>
        /// Library name resolved by the platform loader when the first imported function is called.
        /// </summary>
        private const String m_strDllFileName = "JDFWrapper";

        /// <summary>
        /// Under 32-bit stdcall naming, the number after @ is the byte count of the arguments.
        /// ExactSpelling makes the runtime look up exactly these names.
        /// </summary>
        [DllImport(m_strDllFileName, EntryPoint="_JDFInit@0", ExactSpelling=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        static private extern bool JDFInit();
        [DllImport(m_strDllFileName, EntryPoint="_JDFExit@0", ExactSpelling=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        static private extern bool JDFExit();
        [DllImport(m_strDllFileName, EntryPoint="_JDFParse@16", ExactSpelling=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        static private extern bool JDFParse([MarshalAs(UnmanagedType.LPWStr)]String strFileSpec, bool bValidate, bool bEraseEmpty, bool bDoNamespaces);
        [DllImport(m_strDllFileName, EntryPoint="_JDFGetJobData@4", ExactSpelling=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        static private extern bool JDFGetJobData(ref JDFDATA ptJDFData);
        /// <summary>
        /// The native side writes UTF-16 text into the buffer, limited to iBufNumChars characters.
        /// </summary>
        [DllImport(m_strDllFileName, EntryPoint="_JDFGetLastError@8", ExactSpelling=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        static private extern void JDFGetLastError([MarshalAs(UnmanagedType.LPWStr)]StringBuilder strbufLastError, int iBufNumChars);
    }

    /// <summary>
    /// Thrown by the JDFDocEx constructor with the native error text as its message.
    /// </summary>
    public class JDFException : ApplicationException
    {
        public JDFException(string strMsg) : base(strMsg)
        {
        }
    }

    /// <summary>
    /// Holds the zone width, the number of valid zones and a copy of the per-zone flags for one
    /// press.
    /// </summary>
    public class JDFInkZoneProfile
    {
        private double m_dZoneWidth;
        private int m_iNumZones;
        private JDFNumList m_numberListZones;

        /// <summary>
        /// The flags array is copied by JDFNumList, so later changes to iarrZones do not reach the
        /// profile. A null array throws there.
        /// </summary>
        public JDFInkZoneProfile(double dZoneWidth, int iNumZones, int[] iarrZones)
        {
            m_dZoneWidth = dZoneWidth;
            m_iNumZones = iNumZones;
            m_numberListZones = new JDFNumList(iarrZones);
        }

        public double GetZoneWidth()
        {
            return m_dZoneWidth;
        }

        public int GetNumberOfZones()
        {
            return m_iNumZones;
        }

        /// <summary>
        /// Maps a 1-based zone number onto the 0-based flag list. For example, n = 1 reads entry 0
        /// and n = iNumZones reads the last valid entry, while 0 or anything above the zone count
        /// throws.
        /// </summary>
        public int GetInkZoneOneBased(int n) // n is 1 relative
        {
            if (n <= 0 || n > GetNumberOfZones())
            {
                throw new IndexOutOfRangeException("Zone '" + n + "' is not a valid zone for this InkZoneProfile");
            }
            return m_numberListZones.at(--n);
        }

    }

    public class JDFIntegerRangeList
    {
        public JDFIntegerRangeList()
        {
        }

        public bool InRange(int x)
        {
            return false;
        }

        public int NElements()
        {
            return -1;
        }

        public int Element(int i)
        {
            return -1;
        }

        public int Size()
        {
            return -1;
        }
    }

    /// <summary>
    /// Stores an L*a*b triple. An all-zero triple is represented by one shared null object, which
    /// IsNull detects by reference.
    /// </summary>
    public class JDFLabColor
    {
        /// <summary>
        /// The null object's type, built with all three components at 0.
        /// </summary>
        public class JDFLabColorNull : JDFLabColor
        {
            public JDFLabColorNull() : base(0, 0, 0)
            {
            }
        }

        /// <summary>
        /// Returns the shared null object when Compare.IsEqual reports each of L, a and b equal to
        /// 0. Otherwise it builds a new instance, so callers can test IsNull instead of comparing
        /// values.
        /// </summary>
        public static JDFLabColor Create(double dL, double dA, double dB)
        {
            if (AlraLio.Utility.Compare.IsEqual(0, dL) && 
                AlraLio.Utility.Compare.IsEqual(0, dA) && 
                AlraLio.Utility.Compare.IsEqual(0, dB))
            {
                return JDFLabColor.GetNull();
            }

            return new JDFLabColor(dL, dA, dB);
        }

        /// <summary>
        /// Index 0 is L, 1 is a and 2 is b. Any other index throws IndexOutOfRangeException from
        /// the array.
        /// </summary>
        public double at(int n)
        {
            return m_dLab[n];
        }

        /// <summary>
        /// Only objects whose runtime type is exactly JDFLabColor can be equal. The components are
        /// then compared L, a, b in turn, and the method stops at the first mismatch.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(JDFLabColor))
            {
                return false;
            }

            JDFLabColor labColor = (JDFLabColor)obj;

            if (!AlraLio.Utility.Compare.IsEqual(labColor.m_dLab[0], m_dLab[0]))
            {
                return false;
            }
            if (!AlraLio.Utility.Compare.IsEqual(labColor.m_dLab[1], m_dLab[1]))
            {
                return false;
            }
            if (!AlraLio.Utility.Compare.IsEqual(labColor.m_dLab[2], m_dLab[2]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equals compares within a tolerance, so no hash taken from the values agrees with it for
        /// every pair; all colours share one hash, which keeps equal colours together.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Returns a static instance of the null object.
        /// </summary>
        public static JDFLabColor GetNull()
        {
            // Every caller receives the same instance, which is what makes the reference test in
            // IsNull work.
            return m_TheNullObject;
        }

        /// <summary>
        /// Returns true if this object is a null object.
        /// </summary>
        public bool IsNull()
        {
            // A reference comparison: an instance built with zeros through the protected
            // constructor is not the null object.
            if (this == m_TheNullObject)
            {
                return true;
            }
            return false;
        }



        /******
        * Data *
        *******/

        private static JDFLabColorNull m_TheNullObject = new JDFLabColorNull();

        /// <summary>
        /// Always three entries, filled once by the constructor.
        /// </summary>
        private double[] m_dLab = new double[3];


        /************
        * Internals *
        ************/

        protected JDFLabColor(double dL, double dA, double dB)
        {
            // Protected so that outside code goes through Create and all-zero values come out as
            // the shared null object.
            m_dLab[0] = dL;
            m_dLab[1] = dA;
            m_dLab[2] = dB;
        }
    }

    /// <summary>
    /// Holds the media values copied from the sheet data. The sheet size is kept in points.
    /// </summary>
    public class JDFMedia : JDFAutoMedia
    {
        /**********
        * Getters *
        **********/

        public JDFXYPair GetDimension()
        {
            // Returns the size as stored, in points; JDFMediaEx converts it to millimetres.
            return m_xySheetSize;
        }


        public JDFAutoMedia.EnumMediaType GetMediaType()
        {
            return m_eMediaType;
        }

        public String GetColorName()
        {
            return m_strColorName;
        }

        public int GetGrade()
        {
            return m_iGrade;
        }

        public double GetBrightness()
        {
            return m_dBrightness;
        }


        /******
        * Data *
        *******/

        protected JDFXYPair m_xySheetSize;
        protected string m_strColorName;
        protected int m_iGrade;
        protected JDFAutoMedia.EnumMediaType m_eMediaType;
        protected double m_dBrightness;
        protected JDFXYPair m_dDimension;


        /// <summary>
        /// Stores the values as given, with no range checks.
        /// </summary>
        public JDFMedia(String strColorName, JDFAutoMedia.EnumMediaType eMediaType, double dBrightness, int iGrade, JDFXYPair xySheetSize)
        {  
            m_strColorName = strColorName;
            m_eMediaType = eMediaType;
            m_dBrightness = dBrightness;
            m_iGrade = iGrade;
            m_xySheetSize = xySheetSize;
        }
    }

    /// <summary>
    /// Adds the paper colour and the size in millimetres, converting the stored points on each
    /// call.
    /// </summary>
    public class JDFMediaEx : JDFMedia
    {
        /// <summary>
        /// Shared with IsValidColorBarLocation, which converts sheet height with the same formula.
        /// </summary>
        public const double PointsPerInch = 72.0;

        /// <summary>
        /// Entry 0 of the size pair is the width. For example, 72 points is one inch, so it becomes
        /// Units.MMPerInch millimetres.
        /// </summary>
        public double GetDimensionXMM()
        {
            return (ConvertPointsToMM(m_xySheetSize.at(0)));
        }

        public JDFColor GetColor()
        {
            return m_jdfColor;
        }

        /// <summary>
        /// Entry 1 of the size pair is the height, converted the same way.
        /// </summary>
        public double GetDimensionYMM()
        {
            return (ConvertPointsToMM(m_xySheetSize.at(1)));
        }

        protected JDFColor m_jdfColor;

        public JDFMediaEx(
            String strColorName,
            JDFAutoMedia.EnumMediaType eMediaType, 
            double dBrightness, 
            int iGrade, 
            JDFXYPair xySheetSize, 
            JDFColor jdfColor) : base(strColorName, eMediaType, dBrightness, iGrade, xySheetSize)
        {
            m_jdfColor = jdfColor;
        }

        /// <summary>
        /// Converts points to inches by dividing by 72, then to millimetres through
        /// Units.MMPerInch.
        /// </summary>
        protected double ConvertPointsToMM(double dPoints)
        {
            return (dPoints/PointsPerInch) * Units.MMPerInch;
        }
    }

    /// <summary>
    /// A read-only copy of an integer array with bounds-checked access.
    /// </summary>
    public class JDFNumList
    {
        public JDFNumList(int[] iarrList)
        {
	        // Copies the input so the list does not share the caller's array; a null input throws
	        // when its Length is read.
	        m_iarrList = new int[iarrList.Length];
            iarrList.CopyTo(m_iarrList, 0);
        }

        public int GetLength()
        {
            if (m_iarrList != null)
                return m_iarrList.Length;

            return 0;
        }

        /// <summary>
        /// Throws IndexOutOfRangeException with the index in the message for anything outside 0 to
        /// Length - 1.
        /// </summary>
        public int at(int n)
        {
            if (m_iarrList == null || n < 0 || n >= m_iarrList.Length)
            {
                throw new IndexOutOfRangeException("Index '" + n + "' is invalid for this JDFNumberList.");
            }
            return m_iarrList[n];
        }

        private int[] m_iarrList;
    }

    /// <summary>
    /// Pairs the front and back surfaces built by JDFDocEx.GetSheet; either one may be the null
    /// surface.
    /// </summary>
    public class JDFSheet
    {
        public JDFSheet(JDFSurface surfaceFront, JDFSurface surfaceBack)
        {
            m_SurfaceFront = surfaceFront;
            m_SurfaceBack = surfaceBack;
        }

        private JDFSurface m_SurfaceFront;
        private JDFSurface m_SurfaceBack;

        public JDFSurface GetFrontSurface()
        {
            return m_SurfaceFront;
        }

        public JDFSurface GetBackSurface()
        {
            return m_SurfaceBack;
        }
    }

}
