/*
 * Holds a fixed, ordered array of ten Gods values for enumeration.
 */
namespace WFRP_Backend
{
    public static class GodsExtension
    {
        public static readonly Gods[] AllGods = new Gods[10] { Gods.Sigmar, Gods.Shallya, Gods.Morr, Gods.Rhya, Gods.Myrmidia, Gods.Ulric, Gods.Ranald, Gods.Verena, Gods.Manann, Gods.Taal };
    }

}
