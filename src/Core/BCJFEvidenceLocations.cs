namespace BCJusticeFramework.Core
{
    /// <summary>
    /// Optional final evidence-box/property-room dropoff point.
    /// Leave all values as 0 to disable the public evidence processing drop.
    /// </summary>
    public static class BCJFEvidenceLocations
    {
        public static float EvidenceDropX = 0f;
        public static float EvidenceDropY = 0f;
        public static float EvidenceDropZ = 0f;
        /// <summary>
        /// Not read by the evidence box system.
        /// </summary>
        public static float EvidenceDropHeading = 0f;
    }
}
