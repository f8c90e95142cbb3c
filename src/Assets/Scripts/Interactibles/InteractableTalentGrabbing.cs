/// <summary>
/// A grabbable with no behavior beyond InteractableGrabbing's payment logic and hooks.
/// </summary>
public class InteractableTalentGrabbing : InteractableGrabbing
{
}
