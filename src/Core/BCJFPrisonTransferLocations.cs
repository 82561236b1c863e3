/*
 * Groups five numbered bus entries, each an X, Y, Z and H float, and one prison drop position as
 * public static fields that any code may read or reassign at run time.
 */
namespace BCJusticeFramework.Core
{
    public static class BCJFPrisonTransferLocations
    {
        public static float Bus1X = 408.7325f;
        public static float Bus1Y = -1020.425f;
        public static float Bus1Z = 29.61275f;
        public static float Bus1H = 90f;
        public static float Bus2X = 417.5746f;
        public static float Bus2Y = -1020.919f;
        public static float Bus2Z = 29.34904f;
        public static float Bus2H = 90f;
        public static float Bus3X = 426.3958f;
        public static float Bus3Y = -1020.955f;
        public static float Bus3Z = 29.18916f;
        public static float Bus3H = 90f;
        public static float Bus4X = 435.4201f;
        public static float Bus4Y = -1021.001f;
        public static float Bus4Z = 29.00857f;
        public static float Bus4H = 90f;
        public static float Bus5X = 445.0061f;
        public static float Bus5Y = -1020.513f;
        public static float Bus5Z = 28.80945f;
        public static float Bus5H = 90f;
        /// <summary>
        /// The prison drop has only X, Y and Z, with no H entry; unlike BCJFEvidenceLocations,
        /// every value here defaults to non-zero.
        /// </summary>
        public static float PrisonDropX = 1686.803f;
        public static float PrisonDropY = 2605.802f;
        public static float PrisonDropZ = 45.56489f;
    }
}
