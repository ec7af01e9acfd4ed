/*
 * Holds 25.4 millimetres per inch as a writable static field.
 */
namespace AlraLio.JDF
{
	public class Units
	{
		public Units() {}

		public static double MMPerInch = 25.4;
	}
}
