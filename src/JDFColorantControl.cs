/*
 * Derives from JDFAutoColorantControl and adds nothing; JDFColorantControlEx extends it.
 */
namespace AlraLio.JDF
{
    public class JDFColorantControl : JDFAutoColorantControl
    {
        public JDFColorantControl() { }
    }
}
