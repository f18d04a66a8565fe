/*
 * Declares an attribute with no members, so it attaches no data of its own.
 */
using System;

internal class SerializefieldAttribute : Attribute { }
