using UnityEngine;

/// <summary>
/// Base of the reactions wired to scene events. An event with a component argument reaches
/// OnActivated(Component), which by default does what OnActivated() does.
/// </summary>
public class EventHandler : MonoBehaviour
{
    public virtual void OnActivated()
    {
        // No reaction by default; subclasses override this or the Component overload.
    }

    public virtual void OnActivated(Component com)
    {
        OnActivated();
    }
}
