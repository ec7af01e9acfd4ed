/*
 * Stand-in for the maker's native JDFWrapper library, which can't be had here.
 *
 * It parses a JDF file with libxml2 and fills the JDFDATA struct that src/JDFWrapper.cs reads
 * (Pack=1, two bytes a character) from the file's JobID, ConventionalPrintingParams, Media,
 * ColorPool, InkZoneProfile and ColorControlStrip elements. The names are exported plain
 * (JDFInit, ...); AlraLio.JDF.dll.config maps the decorated Windows entry points onto them for Mono.
 */
#include <errno.h>
#include <iconv.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include <libxml/parser.h>
#include <libxml/tree.h>

#define MAX_NAME_LENGTH 256
#define MAX_INKS 16
#define MAX_ZONES 80
#define MAX_ERROR_LENGTH 2048
#define POINTS_PER_INCH 72.0
#define MM_PER_INCH 25.4
#define JDF_NAMESPACE "http://www.CIP4.org/JDFSchema_1_1"

typedef uint16_t WCHAR16;

#pragma pack(push, 1)
typedef struct
{
    double L;
    double a;
    double b;
} JDFCIELABCOORD;

typedef struct
{
    int32_t iStructVersion;
    int32_t iNumZones;
    int32_t bEnabled[MAX_ZONES];
    double dZoneWidth;
    int32_t bZonesAscending;
    int32_t bPrintingModuleEnabled[MAX_INKS];
    int32_t iPerfectingModule;
    int32_t ePrintingType;
    int32_t eWorkStyle;
    int32_t iNumPrintModules;
} JDFPRESSDATA;

typedef struct
{
    int32_t iStructVersion;
    WCHAR16 wszColorbarName[MAX_NAME_LENGTH];
    double dColorbarCenterX;
    double dColorbarCenterY;
    double dColorbarRotation;
    double dColorbarSizeX;
    double dColorbarSizeY;
} JDFCOLORBARDATA;

typedef struct
{
    int32_t iStructVersion;
    WCHAR16 wszName[MAX_NAME_LENGTH];
    WCHAR16 wszBookName[MAX_NAME_LENGTH];
    WCHAR16 wszMediaType[MAX_NAME_LENGTH];
    double dNeutralDensity;
    JDFCIELABCOORD tLAB;
    int32_t bEnabled[MAX_ZONES];
    int32_t eIllumination;
    int32_t iObserver;
    int32_t eMeasurementFilter;
    int32_t eWhiteBase;
} JDFCOLORANTDATA;

typedef struct
{
    int32_t iStructVersion;
    WCHAR16 szName[MAX_NAME_LENGTH];
    WCHAR16 szBookName[MAX_NAME_LENGTH];
    WCHAR16 szMediaType[MAX_NAME_LENGTH];
    int32_t eMediaType;
    int32_t iGrade;
    double dBrightness;
    double dSheetWidth;
    double dSheetHeight;
    int32_t iAlignment;
    JDFCIELABCOORD tPaperLAB;
    int32_t eIllumination;
    int32_t iObserver;
    int32_t eMeasurementFilter;
    int32_t eWhiteBase;
} JDFSHEETDATA;

typedef struct
{
    int32_t iStructVersion;
    WCHAR16 szJobName[MAX_NAME_LENGTH];
    JDFPRESSDATA tPressData;
    /* Front gripper 0, 1, front tail 0, 1, back gripper 0, 1, back tail 0, 1 */
    JDFCOLORBARDATA tColorbarData[8];
    JDFCOLORANTDATA tColorantData[MAX_INKS];
    JDFSHEETDATA tSheetData;
} JDFDATA;
#pragma pack(pop)

/* The enum names in the order of the C# enums, which start at 1 after Unknown. */
static const char *const g_arrSheetLay[] = { "Left", "Right", "Center", NULL };
static const char *const g_arrWorkStyle[] = { "Simplex", "WorkAndBack", "Perfecting", "WorkAndTurn", "WorkAndTumble", "WorkAndTwist", NULL };
static const char *const g_arrPrintingType[] = { "SheetFed", "WebFed", NULL };
static const char *const g_arrMediaType[] = { "EmbossingFoil", "Film", "Foil", "LaminatingFoil", "Paper", "Plate", "ShrinkFoil", "Transparency", NULL };
static const char *const g_arrIllumination[] = { "D50", "D65", NULL };
static const char *const g_arrMeasurementFilter[] = { "None", "Pol", "UV", NULL };
static const char *const g_arrWhiteBase[] = { "Absolute", "Paper", NULL };
static const char *const g_arrSide[] = { "Front", "Back", NULL };

static xmlDocPtr g_pDoc = NULL;
static int g_bDoNamespaces = 0;
static char g_szLastError[MAX_ERROR_LENGTH];

static void SetLastError(const char *szFormat, ...)
{
    va_list args;
    va_start(args, szFormat);
    vsnprintf(g_szLastError, sizeof(g_szLastError), szFormat, args);
    va_end(args);
}

/* True when the node is the element szName: in the JDF namespace, or by local name alone. */
static int IsElement(xmlNodePtr pNode, const char *szName)
{
    if (pNode == NULL || pNode->type != XML_ELEMENT_NODE || strcmp((const char *)pNode->name, szName) != 0)
        return 0;
    if (!g_bDoNamespaces)
        return 1;
    return pNode->ns != NULL && strcmp((const char *)pNode->ns->href, JDF_NAMESPACE) == 0;
}

/* The node after pNode in document order, staying under pRoot. */
static xmlNodePtr NextInDocument(xmlNodePtr pNode, xmlNodePtr pRoot)
{
    if (pNode->children != NULL)
        return pNode->children;
    while (pNode != pRoot)
    {
        if (pNode->next != NULL)
            return pNode->next;
        pNode = pNode->parent;
    }
    return NULL;
}

/* The first element szName after pFrom in document order under the root; pFrom NULL starts at the root. */
static xmlNodePtr FindNext(xmlNodePtr pFrom, const char *szName)
{
    xmlNodePtr pRoot = xmlDocGetRootElement(g_pDoc);
    xmlNodePtr pNode = (pFrom == NULL) ? pRoot : pFrom;

    while ((pNode = NextInDocument(pNode, pRoot)) != NULL)
    {
        if (IsElement(pNode, szName))
            return pNode;
    }
    return NULL;
}

static xmlNodePtr FindChild(xmlNodePtr pParent, const char *szName)
{
    xmlNodePtr pChild;
    for (pChild = pParent->children; pChild != NULL; pChild = pChild->next)
    {
        if (IsElement(pChild, szName))
            return pChild;
    }
    return NULL;
}

/* The attribute's value, to be freed with xmlFree; NULL when the node or attribute is missing. */
static char *GetAttribute(xmlNodePtr pNode, const char *szName)
{
    return (pNode == NULL) ? NULL : (char *)xmlGetProp(pNode, (const xmlChar *)szName);
}

static int HasAttributeValue(xmlNodePtr pNode, const char *szName, const char *szValue)
{
    char *szAttribute = GetAttribute(pNode, szName);
    int bEqual = (szAttribute != NULL && strcmp(szAttribute, szValue) == 0);
    xmlFree(szAttribute);
    return bEqual;
}

/* Reads up to iCount whitespace separated numbers; returns how many were read. */
static int GetNumbers(xmlNodePtr pNode, const char *szName, double *darrValues, int iCount)
{
    char *szAttribute = GetAttribute(pNode, szName);
    char *szCursor = szAttribute;
    char *szEnd;
    int iRead = 0;

    memset(darrValues, 0, sizeof(double) * iCount);
    while (szCursor != NULL && iRead < iCount)
    {
        double dValue = strtod(szCursor, &szEnd);
        if (szEnd == szCursor)
            break;
        darrValues[iRead++] = dValue;
        szCursor = szEnd;
    }
    xmlFree(szAttribute);
    return iRead;
}

static double GetDouble(xmlNodePtr pNode, const char *szName)
{
    double dValue;
    GetNumbers(pNode, szName, &dValue, 1);
    return dValue;
}

/* The position of the attribute's value in arrNames, plus one; 0 (Unknown) when it is not listed. */
static int32_t GetEnum(xmlNodePtr pNode, const char *szName, const char *const *arrNames)
{
    int32_t iIndex;
    for (iIndex = 0; arrNames[iIndex] != NULL; iIndex++)
    {
        if (HasAttributeValue(pNode, szName, arrNames[iIndex]))
            return iIndex + 1;
    }
    return 0;
}

/* Converts text with iconv, cut on a character boundary where the output is full; returns the bytes written. */
static size_t ConvertText(const char *szTo, const char *szFrom, const void *pSource, size_t iSourceBytes, void *pTarget, size_t iTargetBytes)
{
    iconv_t hConverter = iconv_open(szTo, szFrom);
    char *pIn = (char *)pSource;
    char *pOut = (char *)pTarget;

    iconv(hConverter, &pIn, &iSourceBytes, &pOut, &iTargetBytes);
    iconv_close(hConverter);
    return (size_t)(pOut - (char *)pTarget);
}

/*
 * Copies the attribute into a character field. Mono marshals a ByValArray of Char as UTF-8 bytes
 * from the start of the field, though it lays out two bytes a character, so the text goes in as
 * UTF-8, cut on a character boundary to MAX_NAME_LENGTH - 1 bytes and terminated.
 */
static void GetText(xmlNodePtr pNode, const char *szName, WCHAR16 *wszTarget)
{
    char *szAttribute = GetAttribute(pNode, szName);
    char *szTarget = (char *)wszTarget;
    size_t iLength = (szAttribute == NULL) ? 0 : strlen(szAttribute);

    if (iLength > MAX_NAME_LENGTH - 1)
    {
        iLength = MAX_NAME_LENGTH - 1;
        while (iLength > 0 && (szAttribute[iLength] & 0xC0) == 0x80)
            iLength--;
    }
    memcpy(szTarget, (szAttribute == NULL) ? "" : szAttribute, iLength);
    szTarget[iLength] = '\0';
    xmlFree(szAttribute);
}

/*
 * Reads an IntegerRangeList such as "0 ~ 3 5": returns how many integers it holds and sets
 * iarrFlags[i] to 1 for each integer i below iFlags.
 */
static int GetIntegerRangeList(xmlNodePtr pNode, const char *szName, int32_t *iarrFlags, int iFlags)
{
    char *szAttribute = GetAttribute(pNode, szName);
    char *szCursor = szAttribute;
    char *szEnd;
    int iCount = 0;

    while (szCursor != NULL)
    {
        long lFirst = strtol(szCursor, &szEnd, 10);
        long lLast = lFirst;
        long lValue;

        if (szEnd == szCursor)
            break;
        szCursor = szEnd;
        while (*szCursor == ' ' || *szCursor == '\t' || *szCursor == '\n' || *szCursor == '\r')
            szCursor++;
        if (*szCursor == '~')
        {
            lLast = strtol(szCursor + 1, &szEnd, 10);
            szCursor = szEnd;
        }
        for (lValue = lFirst; lValue <= lLast; lValue++)
        {
            iCount++;
            if (lValue >= 0 && lValue < iFlags)
                iarrFlags[lValue] = 1;
        }
    }
    xmlFree(szAttribute);
    return iCount;
}

static void GetLab(xmlNodePtr pNode, const char *szName, JDFCIELABCOORD *ptLab)
{
    double darrLab[3];
    GetNumbers(pNode, szName, darrLab, 3);
    ptLab->L = darrLab[0];
    ptLab->a = darrLab[1];
    ptLab->b = darrLab[2];
}

static void GetMeasurementConditions(xmlNodePtr pParent, int32_t *peIllumination, int32_t *piObserver, int32_t *peMeasurementFilter, int32_t *peWhiteBase)
{
    xmlNodePtr pConditions = FindChild(pParent, "ColorMeasurementConditions");

    *peIllumination = GetEnum(pConditions, "Illumination", g_arrIllumination);
    *piObserver = (int32_t)GetDouble(pConditions, "Observer");
    *peMeasurementFilter = GetEnum(pConditions, "MeasurementFilter", g_arrMeasurementFilter);
    *peWhiteBase = GetEnum(pConditions, "WhiteBase", g_arrWhiteBase);
}

static void FillPress(JDFDATA *ptData)
{
    xmlNodePtr pParams = FindNext(NULL, "ConventionalPrintingParams");

    ptData->tSheetData.iAlignment = GetEnum(pParams, "SheetLay", g_arrSheetLay);
    ptData->tPressData.eWorkStyle = GetEnum(pParams, "WorkStyle", g_arrWorkStyle);
    ptData->tPressData.ePrintingType = GetEnum(pParams, "PrintingType", g_arrPrintingType);
    ptData->tPressData.iPerfectingModule = (int32_t)GetDouble(pParams, "PerfectingModule");
    ptData->tPressData.iNumPrintModules = GetIntegerRangeList(pParams, "ModuleAvailableIndex", NULL, 0);
    GetIntegerRangeList(pParams, "ModuleIndex", ptData->tPressData.bPrintingModuleEnabled, MAX_INKS);
}

/* Fills the sheet data from the first paper Media, else the first Media. */
static void FillMedia(JDFSHEETDATA *ptSheet)
{
    xmlNodePtr pMedia = FindNext(NULL, "Media");
    xmlNodePtr pPaper = pMedia;
    double darrDimension[2];

    while (pPaper != NULL && !HasAttributeValue(pPaper, "MediaType", "Paper"))
        pPaper = FindNext(pPaper, "Media");
    if (pPaper != NULL)
        pMedia = pPaper;

    ptSheet->eMediaType = GetEnum(pMedia, "MediaType", g_arrMediaType);
    ptSheet->iGrade = (int32_t)GetDouble(pMedia, "Grade");
    ptSheet->dBrightness = GetDouble(pMedia, "Brightness");
    GetNumbers(pMedia, "Dimension", darrDimension, 2);
    ptSheet->dSheetWidth = darrDimension[0];
    ptSheet->dSheetHeight = darrDimension[1];
    GetText(pMedia, "MediaColorName", ptSheet->szName);
    GetText(pMedia, "MediaColorNameDetails", ptSheet->szBookName);
    GetText(pMedia, "MediaTypeDetails", ptSheet->szMediaType);
    GetLab(pMedia, "LabColorValue", &ptSheet->tPaperLAB);
    if (pMedia != NULL)
        GetMeasurementConditions(pMedia, &ptSheet->eIllumination, &ptSheet->iObserver, &ptSheet->eMeasurementFilter, &ptSheet->eWhiteBase);
}

/* Sets the colorant's zone flags from the first InkZoneProfile whose Separation is its name. */
static void FillColorantZones(xmlNodePtr pColor, JDFCOLORANTDATA *ptColorant)
{
    char *szName = GetAttribute(pColor, "Name");
    xmlNodePtr pProfile = NULL;
    double darrZones[MAX_ZONES];
    int iZones;
    int iZone;

    while (szName != NULL && (pProfile = FindNext(pProfile, "InkZoneProfile")) != NULL)
    {
        if (HasAttributeValue(pProfile, "Separation", szName))
            break;
    }
    xmlFree(szName);
    if (pProfile == NULL)
        return;

    iZones = GetNumbers(pProfile, "ZoneSettingsX", darrZones, MAX_ZONES);
    for (iZone = 0; iZone < iZones; iZone++)
        ptColorant->bEnabled[iZone] = (darrZones[iZone] > 0) ? 1 : 0;
}

static void FillColorants(JDFDATA *ptData)
{
    xmlNodePtr pPool = FindNext(NULL, "ColorPool");
    xmlNodePtr pColor;
    int iColorant = 0;
    int iZone;

    for (pColor = (pPool == NULL) ? NULL : pPool->children; pColor != NULL && iColorant < MAX_INKS; pColor = pColor->next)
    {
        JDFCOLORANTDATA *ptColorant;

        if (!IsElement(pColor, "Color"))
            continue;
        ptColorant = &ptData->tColorantData[iColorant++];
        GetText(pColor, "Name", ptColorant->wszName);
        GetText(pColor, "ColorBook", ptColorant->wszBookName);
        GetText(pColor, "MediaType", ptColorant->wszMediaType);
        ptColorant->dNeutralDensity = GetDouble(pColor, "NeutralDensity");
        GetLab(pColor, "Lab", &ptColorant->tLAB);
        GetMeasurementConditions(pColor, &ptColorant->eIllumination, &ptColorant->iObserver, &ptColorant->eMeasurementFilter, &ptColorant->eWhiteBase);
        FillColorantZones(pColor, ptColorant);

        for (iZone = 0; iZone < MAX_ZONES; iZone++)
        {
            if (ptColorant->bEnabled[iZone])
                ptData->tPressData.bEnabled[iZone] = 1;
        }
    }
}

static void FillZones(JDFPRESSDATA *ptPress)
{
    xmlNodePtr pProfile = FindNext(NULL, "InkZoneProfile");
    double darrZones[MAX_ZONES];

    ptPress->dZoneWidth = GetDouble(pProfile, "ZoneWidth");
    for (; pProfile != NULL; pProfile = FindNext(pProfile, "InkZoneProfile"))
    {
        int iZones = GetNumbers(pProfile, "ZoneSettingsX", darrZones, MAX_ZONES);
        if (iZones > ptPress->iNumZones)
            ptPress->iNumZones = iZones;
    }
}

static double PointsToMM(double dPoints)
{
    return dPoints / POINTS_PER_INCH * MM_PER_INCH;
}

/* Puts each ColorControlStrip of a MarkObject into its side's gripper or tail slots, in document order. */
static void FillColorbars(JDFDATA *ptData, double dSheetHeight)
{
    xmlNodePtr pStrip = NULL;
    int iarrUsed[4] = { 0, 0, 0, 0 };

    while ((pStrip = FindNext(pStrip, "ColorControlStrip")) != NULL)
    {
        xmlNodePtr pAncestor;
        xmlNodePtr pSided = NULL;
        int bInMarkObject = 0;
        int32_t eSide;
        double darrCenter[2];
        double darrSize[2];
        int iGroup;
        JDFCOLORBARDATA *ptColorbar;

        for (pAncestor = pStrip->parent; pAncestor != NULL && pAncestor->type == XML_ELEMENT_NODE; pAncestor = pAncestor->parent)
        {
            if (IsElement(pAncestor, "MarkObject"))
                bInMarkObject = 1;
            if (pSided == NULL && xmlHasProp(pAncestor, (const xmlChar *)"Side") != NULL)
                pSided = pAncestor;
        }
        /* 1 for Front, 2 for Back, 0 for another side or none */
        eSide = GetEnum(pSided, "Side", g_arrSide);
        if (!bInMarkObject || eSide == 0)
            continue;

        GetNumbers(pStrip, "Center", darrCenter, 2);
        iGroup = (eSide - 1) * 2 + ((darrCenter[1] <= dSheetHeight / 2) ? 0 : 1);
        if (iarrUsed[iGroup] == 2)
            continue;

        ptColorbar = &ptData->tColorbarData[iGroup * 2 + iarrUsed[iGroup]++];
        GetNumbers(pStrip, "Size", darrSize, 2);
        GetText(pStrip, "StripType", ptColorbar->wszColorbarName);
        ptColorbar->dColorbarCenterX = PointsToMM(darrCenter[0]);
        ptColorbar->dColorbarCenterY = PointsToMM(darrCenter[1]);
        ptColorbar->dColorbarRotation = GetDouble(pStrip, "Rotation");
        ptColorbar->dColorbarSizeX = PointsToMM(darrSize[0]);
        ptColorbar->dColorbarSizeY = PointsToMM(darrSize[1]);
    }
}

int JDFInit(void)
{
    xmlInitParser();
    g_szLastError[0] = '\0';
    return 1;
}

int JDFExit(void)
{
    if (g_pDoc != NULL)
        xmlFreeDoc(g_pDoc);
    g_pDoc = NULL;
    return 1;
}

int JDFParse(const WCHAR16 *wszFileSpec, int bValidate, int bEraseEmpty, int bDoNamespaces)
{
    char szPath[4 * 1024];
    size_t iLength = 0;
    FILE *pFile;
    const xmlError *pError;

    /* The path arrives as UTF-16; turn it into UTF-8 for the file system. */
    while (wszFileSpec[iLength] != 0)
        iLength++;
    iLength = ConvertText("UTF-8", "UTF-16LE", wszFileSpec, iLength * sizeof(WCHAR16), szPath, sizeof(szPath) - 1);
    szPath[iLength] = '\0';

    JDFExit();
    g_bDoNamespaces = bDoNamespaces;

    pFile = fopen(szPath, "rb");
    if (pFile == NULL)
    {
        SetLastError("Cannot read JDF file '%s': %s", szPath, strerror(errno));
        return 0;
    }
    fclose(pFile);

    xmlResetLastError();
    g_pDoc = xmlReadFile(szPath, NULL, XML_PARSE_NONET | XML_PARSE_NOERROR | XML_PARSE_NOWARNING | (bEraseEmpty ? XML_PARSE_NOBLANKS : 0));
    if (g_pDoc == NULL)
    {
        pError = xmlGetLastError();
        SetLastError("JDF file '%s' is not well-formed XML: line %d: %s", szPath,
            (pError != NULL) ? pError->line : 0, (pError != NULL && pError->message != NULL) ? pError->message : "unknown error\n");
        /* libxml2's messages end with a new line */
        g_szLastError[strcspn(g_szLastError, "\n")] = '\0';
        return 0;
    }

    if (bValidate && !IsElement(xmlDocGetRootElement(g_pDoc), "JDF"))
    {
        SetLastError("JDF file '%s' is not valid: its root element is not JDF", szPath);
        JDFExit();
        return 0;
    }
    return 1;
}

int JDFGetJobData(JDFDATA *ptData)
{
    int iIndex;
    int bVersionsMatch;

    if (g_pDoc == NULL)
    {
        SetLastError("No JDF file has been parsed");
        return 0;
    }

    bVersionsMatch = ptData->iStructVersion == sizeof(JDFDATA)
        && ptData->tPressData.iStructVersion == sizeof(JDFPRESSDATA)
        && ptData->tSheetData.iStructVersion == sizeof(JDFSHEETDATA);
    for (iIndex = 0; iIndex < 8; iIndex++)
        bVersionsMatch = bVersionsMatch && ptData->tColorbarData[iIndex].iStructVersion == sizeof(JDFCOLORBARDATA);
    for (iIndex = 0; iIndex < MAX_INKS; iIndex++)
        bVersionsMatch = bVersionsMatch && ptData->tColorantData[iIndex].iStructVersion == sizeof(JDFCOLORANTDATA);
    if (!bVersionsMatch)
    {
        SetLastError("JDFDATA structure version mismatch: expected the sizes %d, %d, %d, %d and %d",
            (int)sizeof(JDFDATA), (int)sizeof(JDFPRESSDATA), (int)sizeof(JDFCOLORBARDATA), (int)sizeof(JDFCOLORANTDATA), (int)sizeof(JDFSHEETDATA));
        return 0;
    }

    memset(ptData, 0, sizeof(JDFDATA));
    ptData->iStructVersion = sizeof(JDFDATA);
    ptData->tPressData.iStructVersion = sizeof(JDFPRESSDATA);
    ptData->tSheetData.iStructVersion = sizeof(JDFSHEETDATA);
    for (iIndex = 0; iIndex < 8; iIndex++)
        ptData->tColorbarData[iIndex].iStructVersion = sizeof(JDFCOLORBARDATA);
    for (iIndex = 0; iIndex < MAX_INKS; iIndex++)
        ptData->tColorantData[iIndex].iStructVersion = sizeof(JDFCOLORANTDATA);

    GetText(xmlDocGetRootElement(g_pDoc), "JobID", ptData->szJobName);
    FillPress(ptData);
    FillMedia(&ptData->tSheetData);
    FillColorants(ptData);
    FillZones(&ptData->tPressData);
    FillColorbars(ptData, ptData->tSheetData.dSheetHeight);
    return 1;
}

void JDFGetLastError(WCHAR16 *wszBuffer, int iBufNumChars)
{
    if (wszBuffer != NULL && iBufNumChars > 0)
        wszBuffer[ConvertText("UTF-16LE", "UTF-8", g_szLastError, strlen(g_szLastError), wszBuffer, (iBufNumChars - 1) * sizeof(WCHAR16)) / sizeof(WCHAR16)] = 0;
}
