/*
 * Empty internal class with no members or base type.
 */
namespace CRMMobile.Controls
{
    internal class MaterialButton
    {
    }
}
