/// <summary>
/// Camera moves selectable by name: look, move, translate and rotate.
/// </summary>
public enum CameraAction {
	LookAtTarget,
	MoveToTarget,
	Translate,
	Rotate,
	MoveToTransformVector
}
