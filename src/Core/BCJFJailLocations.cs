/*
 * Holds fixed world positions for the booking area. The mugshot step has a marker point and a
 * standing spot with a heading. Each of the three cells has a door point plus an inside point and
 * heading. The values are public static fields rather than constants, so any code can read or
 * reassign them at runtime.
 */
namespace BCJusticeFramework.Core
{
    public static class BCJFJailLocations
    {
        public static float MugshotMarkerX = 439.6405f;
        public static float MugshotMarkerY = -993.1449f;
        public static float MugshotMarkerZ = 30.68959f;

        public static float MugshotStandX = 436.3788f;
        public static float MugshotStandY = -993.6013f;
        public static float MugshotStandZ = 30.68959f;
        public static float MugshotStandHeading = 270.5067f;

        /// <summary>
        /// Three cells are listed here, the same count that DatabaseService.EnsureDefaultCells
        /// seeds as cell numbers 1 to 3.
        /// </summary>
        public static float Cell1DoorX = 462.2935f;
        public static float Cell1DoorY = -993.8782f;
        public static float Cell1DoorZ = 24.91487f;
        public static float Cell1InsideX = 460.0141f;
        public static float Cell1InsideY = -994.7178f;
        public static float Cell1InsideZ = 24.91487f;
        public static float Cell1InsideH = 13.43091f;

        public static float Cell2DoorX = 462.5888f;
        public static float Cell2DoorY = -998.2454f;
        public static float Cell2DoorZ = 24.91487f;
        public static float Cell2InsideX = 459.3145f;
        public static float Cell2InsideY = -997.7759f;
        public static float Cell2InsideZ = 24.91487f;
        public static float Cell2InsideH = 76.0805f;

        public static float Cell3DoorX = 462.6759f;
        public static float Cell3DoorY = -1002.093f;
        public static float Cell3DoorZ = 24.91487f;
        public static float Cell3InsideX = 458.9716f;
        public static float Cell3InsideY = -1001.726f;
        public static float Cell3InsideZ = 24.91487f;
        public static float Cell3InsideH = 352.4422f;
    }
}
