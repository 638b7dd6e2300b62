// Stand-in for DOTween, not its code: Vehicle imports DG.Tweening and calls nothing from it. A
// namespace is only seen by other assemblies through a type, so it holds one that is unused.
namespace DG.Tweening
{
    internal static class Unused
    {
    }
}
