/*
 * Delegate type for mapping-calculation-completed handlers, receiving the sender and its event
 * arguments.
 */
namespace EASE.Address.Objects
{
    public delegate void MappingCalculationCompletedEventHandler(
        object sender,
        MappingCalculationCompletedEventArgs e);
}
