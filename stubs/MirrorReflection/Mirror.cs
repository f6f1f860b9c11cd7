// Stand-in for the planar-reflection Mirror script (not rebuilt): renders no reflection; it holds the clip plane offset that the game sets.
using UnityEngine;

public class Mirror : MonoBehaviour
{
	public float m_ClipPlaneOffset;
}
