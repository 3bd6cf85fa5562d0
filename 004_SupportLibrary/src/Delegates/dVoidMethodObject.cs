/*
 * Delegate type for methods that take a single object and return nothing.
 */
namespace SupportLibrary.Delegates
{
    public delegate void dVoidMethodObject(object o);
}
