/*
 * An attribute with no members, so applying it only marks its target.
 */
using System;

public class EditorAttribute : Attribute {
}
