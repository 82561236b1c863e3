/*
 * Gives random outcome text for frisks, drug swabs, vehicle searches and breath tests. The first
 * three use RandomUtil.Pick on fixed lists, so adding an entry to a list is enough to make it a
 * possible result.
 */
namespace BCJusticeFramework.Systems
{
    public static class InvestigationResults
    {
        private static readonly string[] FriskResults = { "Nothing found", "Wallet and keys", "Pocket knife", "Drug paraphernalia", "Small bag of marijuana", "Fake ID", "Needle", "Unregistered handgun", "Loose prescription pills", "Stolen credit card" };
        private static readonly string[] DrugSwabResults = { "Negative", "Positive for marijuana", "Positive for cocaine", "Positive for methamphetamine", "Positive for heroin", "Positive for multiple substances" };
        private static readonly string[] VehicleSearchResults = { "Nothing found", "Open alcohol container", "Marijuana", "Cocaine", "Methamphetamine", "Illegal firearm", "Stolen property", "Fake documents", "Drug paraphernalia", "Large amount of cash", "Knife under seat" };

        public static string RandomFriskResult() => RandomUtil.Pick(FriskResults);
        public static string RandomDrugSwab() => RandomUtil.Pick(DrugSwabResults);
        public static string RandomVehicleSearch() => RandomUtil.Pick(VehicleSearchResults);
        public static string RandomBreathalyzer()
        {
            // The breath reading is weighted by the roll from RandomUtil.Next(0, 100): a roll of
            // 30 gives 0.00, 50 gives 0.02, 80 gives 0.08 and 90 gives 0.12. Only rolls of 94 and
            // up give 0.18.
            int roll = RandomUtil.Next(0, 100);
            if (roll < 45) return "0.00 BAC";
            if (roll < 60) return "0.02 BAC";
            if (roll < 72) return "0.05 BAC";
            if (roll < 85) return "0.08 BAC";
            if (roll < 94) return "0.12 BAC";
            return "0.18 BAC";
        }
    }
}
