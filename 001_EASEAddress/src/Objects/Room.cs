using System.Drawing;

namespace EASE.Address.Objects
{
    /// <summary>
    /// A room of a project: a floor polygon in metres, the listener height Height1 and the ceiling
    /// height Height2, and the ceiling grid the loudspeakers snap to.
    /// </summary>
    public class Room
    {
        private PointF[] boundary = { new PointF(0, 0), new PointF(10, 0), new PointF(10, 8), new PointF(0, 8) };

        public string Name { get; set; } = "Room";

        public float Height1 { get; set; } = 1.2f;

        public float Height2 { get; set; } = 3f;

        public CeilingGrid CeilingGrid { get; } = new CeilingGrid();

        public NetworkVoltage NetworkVoltage { get; set; } = NetworkVoltage.Standard;

        /// <summary>The levels of the last mapping pass; null before the first.</summary>
        public MappingCalculationCompletedEventArgs MappingResult { get; set; }

        public PointF[] GetBoundaryPolygon()
        {
            return (PointF[])boundary.Clone();
        }

        public void SetBoundaryPolygon(PointF[] polygon)
        {
            boundary = (PointF[])polygon.Clone();
        }

        public void SaveToSBProperties(ref SBProperties dest, string person)
        {
            dest.SetValue(person + ".Name", Name);
            dest.SetGeometryValue(person + ".Height1", Height1);
            dest.SetGeometryValue(person + ".Height2", Height2);
            dest.SetValue(person + ".Polygon.Count", boundary.Length);
            for (int i = 0; i < boundary.Length; i++)
            {
                dest.SetGeometryValue(person + ".Polygon." + i + ".X", boundary[i].X);
                dest.SetGeometryValue(person + ".Polygon." + i + ".Y", boundary[i].Y);
            }
            CeilingGrid.Checkpoint(ref dest, person + ".CeilingGrid");
            dest.SetGeometryValue(person + ".NetworkVoltage", (float)NetworkVoltage.c);
            if (MappingResult != null)
                MappingResult.Serialize(ref dest, person + ".Mapping");
        }

        public void LoadFromSBProperties(SBProperties source, string person)
        {
            Name = source.GetValue(person + ".Name", Name);
            Height1 = source.GetGeometryValueDouble(person + ".Height1", Height1);
            Height2 = source.GetGeometryValueDouble(person + ".Height2", Height2);
            int count = source.GetIntegerValue(person + ".Polygon.Count", 0);
            if (count >= 3)
            {
                boundary = new PointF[count];
                for (int i = 0; i < count; i++)
                    boundary[i] = new PointF(source.GetGeometryValueDouble(person + ".Polygon." + i + ".X", 0),
                                             source.GetGeometryValueDouble(person + ".Polygon." + i + ".Y", 0));
            }
            CeilingGrid.Restore(source, person + ".CeilingGrid");
            float volts = source.GetGeometryValueDouble(person + ".NetworkVoltage", 0);
            NetworkVoltage = volts > 0 ? new NetworkVoltage(volts) : NetworkVoltage.Standard;
            MappingResult = null;
            if (source.GetValue(person + ".Mapping.Values", "").Length > 0)
            {
                MappingResult = new MappingCalculationCompletedEventArgs();
                MappingResult.Deserialize(source, person + ".Mapping");
            }
        }
    }
}
