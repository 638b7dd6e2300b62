// Stand-in for DOTween, not its code: Vehicle imports DG.Tweening and calls nothing from it;
// a namespace is only seen through a type, so it holds an unused one.
namespace DG.Tweening;

internal static class Unused { }
