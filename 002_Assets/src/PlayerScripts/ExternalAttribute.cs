/*
 * An empty marker attribute with no members; it adds no behaviour itself.
 */
using System;

public class ExternalAttribute : Attribute {
}
