using UnityEngine;

/// <summary>
/// Receives animation clip events on the animated object and passes them on as static events.
/// </summary>
public class AnimationEventHandler : MonoBehaviour
{
    public delegate void AnimationEventDelegate();
    public static event AnimationEventDelegate _AnimationEventFirst;
    public static event AnimationEventDelegate _AnimationEventSecond;

    public void OnAnimationEventFirst()
    {
        if (_AnimationEventFirst != null)
        {
            _AnimationEventFirst();
        }
    }

    public void OnAnimationEventSecond()
    {
        if (_AnimationEventSecond != null)
        {
            _AnimationEventSecond();
        }
    }
}
