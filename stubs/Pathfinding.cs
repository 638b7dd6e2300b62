// Stand-in for the A* Pathfinding Project's RVOController, not its code: a component and nothing
// more, since the game only disables it on the copies it shows in windows.
namespace Pathfinding.RVO;

public class RVOController : UnityEngine.MonoBehaviour { }
