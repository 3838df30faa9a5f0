/*
 * Comparison operators numbered explicitly from zero, so Equal is the default value.
 */
namespace Evoflow
{
    public enum FlowConditionOperator
    {
        Equal = 0,
        NotEqual = 1,
        LessThan = 2,
        LessThanOrEqual = 3,
        GreaterThan = 4,
        GreaterThanOrEqual = 5,
    }
}
