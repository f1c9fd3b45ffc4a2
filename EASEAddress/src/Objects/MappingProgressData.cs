namespace EASE.Address.Objects
{
    /// <summary>
    /// Progress of a mapping run: the pass, the time it has taken in ticks, the column reached of
    /// all columns and the points computed of all points. A pass of -1 marks the end of the run.
    /// </summary>
    public class MappingProgressData
    {
        public readonly int Pass;
        public readonly int Ticks;
        public readonly int Column;
        public readonly int Columns;
        public readonly int Points;
        public readonly int PointsTotal;

        public MappingProgressData(int pass, int ticks, int column, int columns, int points, int pointsTotal)
            : this(pass, ticks, column, columns)
        {
            Points = points;
            PointsTotal = pointsTotal;
        }

        public MappingProgressData(int pass, int ticks, int column, int columns)
        {
            Pass = pass;
            Ticks = ticks;
            Column = column;
            Columns = columns;
        }
    }
}
