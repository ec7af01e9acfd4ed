/*
 * Holds the settings of a conventional printing press run: sheet lay, work style, printing type,
 * the total number of printing units, the perfecting module, and a per-unit module value. The
 * constructor copies the module array, so later changes to the caller's array do not reach this
 * object. IsPrintingModuleUsed reads that copy by unit index, and every other getter returns a
 * constructor value unchanged.
 */
using System;

namespace AlraLio.JDF
{
    public class JDFConventionalPrintingParams : JDFAutoConventionalPrintingParams
    {
        private Int32 m_iTotalPrintingUnits;
        private Int32 m_iPerfectingModule;
        private Int32[] m_iarrModuleIndex;

        private ESheetLay m_eSheetLay;
        private EWorkStyle m_eWorkStyle;
        private EPrintingType m_ePrintingType;

        public JDFConventionalPrintingParams(ESheetLay eSheetLay, EWorkStyle eWorkStyle, EPrintingType ePrintingType, Int32 iTotalPrintingUnits, Int32[] iarrPrintingModuleIndex, Int32 iPerfectingModule)
        {
            m_eSheetLay = eSheetLay;
            m_eWorkStyle = eWorkStyle;
            m_ePrintingType = ePrintingType;

            m_iTotalPrintingUnits = iTotalPrintingUnits;
            m_iPerfectingModule = iPerfectingModule;			

            // Reading Length means a null array throws here rather than being stored.
            m_iarrModuleIndex = new Int32[iarrPrintingModuleIndex.Length];
            iarrPrintingModuleIndex.CopyTo(m_iarrModuleIndex, 0);
        }

        public Int32 IsPrintingModuleUsed(Int32 iPrintingUnitIndex)
        {
            // An out-of-range index gives 0, the same as an entry that holds 0; e.g. with {1, 0,
            // 1}, index 2 returns 1 and index 3 returns 0. Bounds come from the array length, not
            // from the total printing units.
            if ((iPrintingUnitIndex < 0) || (iPrintingUnitIndex >= m_iarrModuleIndex.Length))
                return 0;

            return m_iarrModuleIndex[iPrintingUnitIndex];
        }

        public Int32 GetTotalPrintingUnits() { return m_iTotalPrintingUnits; }
        public Int32 GetPerfectingModule() { return m_iPerfectingModule; }

        public ESheetLay GetSheetLay() { return m_eSheetLay; }
        public EWorkStyle GetWorkStyle() { return m_eWorkStyle; }
        public EPrintingType GetPrintingType() { return m_ePrintingType; }
    }
}
