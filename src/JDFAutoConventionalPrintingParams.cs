/*
 * Empty base class, holding no state, that JDFConventionalPrintingParams derives from.
 */
namespace AlraLio.JDF
{
    public class JDFAutoConventionalPrintingParams
    {
        public JDFAutoConventionalPrintingParams() { }
    }
}
