/*
 * Enumerations for printing type, sheet lay and work style; each has an Unknown member at zero,
 * which is also every field's default value.
 */
namespace AlraLio.JDF
{
	public enum EPrintingType
	{
		PrintingType_Unknown = 0,
		PrintingType_SheetFed = 1,
		PrintingType_WebFed = 2,
	}
	public enum ESheetLay
	{
		SheetLay_Unknown = 0,
		SheetLay_Left = 1,
		SheetLay_Right = 2,
		SheetLay_Center = 3,
	}
	public enum EWorkStyle
	{
		WorkStyle_Unknown = 0,
		WorkStyle_Simplex = 1,
		WorkStyle_WorkAndBack =2,
		WorkStyle_Perfecting = 3,
		WorkStyle_WorkAndTurn = 4,
		WorkStyle_WorkAndTumble = 5,
		WorkStyle_WorkAndTwist = 6,
	}
}
