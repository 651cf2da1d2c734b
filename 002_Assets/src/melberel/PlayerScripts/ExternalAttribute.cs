using System;

// The game's own marker on ThirdPersonController; it carries nothing.
public class ExternalAttribute : Attribute {
}
