/*
 * Holds the enumeration of media types, whose first member, MediaType_Unknown, has value zero and
 * is the default for unassigned fields.
 */
namespace AlraLio.JDF
{
    public class JDFAutoMedia
    {
        public enum EnumMediaType
        {
            MediaType_Unknown,
            MediaType_EmbossingFoil,
            MediaType_Film,
            MediaType_Foil,
            MediaType_LaminatingFoil,
            MediaType_Paper,
            MediaType_Plate,
            MediaType_ShrinkFoil,
            MediaType_Transparency

        }
    }
}
