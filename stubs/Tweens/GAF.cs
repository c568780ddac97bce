// Stand-in for the GAF animation plug-in's public namespace, which Constants imports and calls nothing in.
namespace GAF
{
	public class GAFMovieClip : UnityEngine.MonoBehaviour { }
}
