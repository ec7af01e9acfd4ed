/*
 * Empty base class with only a parameterless constructor; JDFColorantControl derives from it.
 */
namespace AlraLio.JDF
{
    public class JDFAutoColorantControl
    {
        public JDFAutoColorantControl() { }
    }
}
