using System;

// The game's own marker on its inspector data classes ([Editor]); it carries nothing.
public class EditorAttribute : Attribute {
}
