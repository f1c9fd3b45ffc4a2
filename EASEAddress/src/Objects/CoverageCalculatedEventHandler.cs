/*
 * Delegate type for coverage-calculated handlers, receiving the raising object and a
 * CoverageCalculatedEventArgs.
 */
namespace EASE.Address.Objects
{
    public delegate void CoverageCalculatedEventHandler(object sender, CoverageCalculatedEventArgs e);
}
