// Stand-in for the A* Pathfinding Project's RVOController, not its code: a component, nothing more.
namespace Pathfinding.RVO;

public class RVOController : UnityEngine.MonoBehaviour { }
