/// <summary>
/// Receives the end of an animation from AnimationEventManager.
/// </summary>
public interface IAnimationEventManager
{
    void OnAnimationEnd();
}
