/*
 * A marker attribute for methods, allowed once per method and inherited by overrides.
 */
namespace VALVAVEL.Atributes
{
    using System;

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    sealed public class Button : Attribute
    {
    }
}
