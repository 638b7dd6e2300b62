// Stand-in for DOTween, not its code: Vehicle imports DG.Tweening and calls nothing from it. Other
// assemblies only see a namespace through a type, so it holds an unused one.
namespace DG.Tweening;

internal static class Unused { }
