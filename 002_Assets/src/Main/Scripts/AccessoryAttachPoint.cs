/// <summary>
/// Two places an accessory can attach: HELMET and HEAD.
/// </summary>
public enum AccessoryAttachPoint {
	HELMET,
	HEAD
}
