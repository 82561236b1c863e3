/*
 * Picks one of ten fixed finding strings at random, and IsArrestable names the five findings that
 * lead to arrest by exact, case-sensitive comparison.
 */
using Rage;

namespace BCJusticeFramework.Systems
{
    public static class AIEvidenceGenerator
    {
        private static readonly string[] SearchFindings = { "Nothing", "Marijuana", "Cocaine", "Methamphetamine", "Drug Paraphernalia", "Open Alcohol Container", "Knife", "Illegal Firearm", "Fake ID", "Stolen Property" };
        public static string GenerateSearchResult() { return RandomUtil.Pick(SearchFindings); }
        public static bool IsArrestable(string result) { return result == "Cocaine" || result == "Methamphetamine" || result == "Illegal Firearm" || result == "Stolen Property" || result == "Fake ID"; }
    }
}
