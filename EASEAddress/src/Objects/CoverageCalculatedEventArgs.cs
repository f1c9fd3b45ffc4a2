namespace EASE.Address.Objects
{
    /// <summary>
    /// Result of one coverage run; despite the field name, the value is the covered share of the
    /// polygon.
    /// </summary>
    public class CoverageCalculatedEventArgs
    {
        public float Inaudibility;

        public CoverageCalculatedEventArgs(float inaudibility)
        {
            this.Inaudibility = inaudibility;
        }
    }
}
