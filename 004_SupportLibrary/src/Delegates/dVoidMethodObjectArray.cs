/*
 * Delegate type for methods that take an object array and return nothing.
 */
namespace SupportLibrary.Delegates
{
    public delegate void dVoidMethodObjectArray(object[] o);
}
