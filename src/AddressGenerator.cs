/*
 * Builds a random street address by joining a number from 100 to 9998 with one name from the fixed
 * street list.
 */
namespace BCJusticeFramework {
    public static class AddressGenerator {
        static string[] Streets = { "Power St", "Innocence Blvd", "Strawberry Ave", "Vespucci Blvd", "Carson Ave", "Elgin Ave", "Alta St", "Spanish Ave", "Grove St", "Forum Dr", "Dorset Dr", "Bay City Ave", "Palomino Ave", "Mirror Park Blvd" };
        public static string RandomAddress() { return RandomUtil.Next(100, 9999) + " " + Streets[RandomUtil.Next(0, Streets.Length)]; }
    }
}
