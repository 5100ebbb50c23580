/// <summary>
/// Holds white and black beads, adding or removing one at a time over a duration; setup takes a
/// black count but only yes/no for white.
/// </summary>
public interface IBeadHolderBehavior
{
    void AddWhiteBead(MovableBehavior bead, float duration);
    void AddBlackBead(MovableBehavior bead, float duration);
    MovableBehavior RemoveWhiteBead(float duration);
    MovableBehavior RemoveBlackBead(float duration);
    void DestroyAllBeads(float duration);
    void SetupWithNumberOfBlackBeadsAndWhiteBead(int blackBeads, bool whiteBead);
}
