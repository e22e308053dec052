/*
 * Declares a single member, Mul, with the value 0.
 */
namespace AlbeVex
{
    public enum AddType
    {
        Mul = 0,
    }
}
