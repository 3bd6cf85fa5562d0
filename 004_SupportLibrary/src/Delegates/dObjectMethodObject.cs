/*
 * Delegate type for methods that take one object and return an object.
 */
namespace SupportLibrary.Delegates
{
    public delegate object dObjectMethodObject(object o);
}
