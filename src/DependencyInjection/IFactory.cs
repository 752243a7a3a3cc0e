/*
 * Declares a covariant creator of T values, usable where a factory of a base type is expected.
 */
namespace ValviRex.Core.DependencyInjection
{
    public interface IFactory<out T>
    {
        T Create();
    }
}
