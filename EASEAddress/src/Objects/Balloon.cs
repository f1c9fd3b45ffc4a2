namespace EASE.Address.Objects
{
    /// <summary>
    /// The direct-sound model of a room: each loudspeaker reaches a point along one ray, and a
    /// response sums the rays of at most MaxRayCount loudspeakers, the nearest first.
    /// </summary>
    public static class Balloon
    {
        public static int MaxRayCount = 64;
    }
}
