namespace S3.GUI
{
    /// <summary>An object shown in a list under a label.</summary>
    public class LabeledObject
    {
        private readonly string label;

        /// <summary>The object.</summary>
        public readonly object Value;

        public LabeledObject(string label, object value)
        {
            this.label = label;
            Value = value;
        }

        public override string ToString()
        {
            return label;
        }
    }
}
