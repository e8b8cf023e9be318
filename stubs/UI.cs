// Stand-in for Unity's UI button.
namespace UnityEngine.UI;

/// <summary>
/// This Button has no onClick event, unlike Unity's.
/// </summary>
public class Button : Component { public bool interactable = true; }
