namespace EASE.Address.Objects
{
    /// <summary>
    /// Result of one coverage run: the covered share of the polygon.
    /// </summary>
    public class CoverageCalculatedEventArgs
    {
        public float CoveredShare;

        public CoverageCalculatedEventArgs(float coveredShare)
        {
            this.CoveredShare = coveredShare;
        }
    }
}
