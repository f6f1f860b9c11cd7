/*
 * An empty MonoBehaviour component with only a parameterless constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBoss2Manager : MonoBehaviour {
	public LevelBoss2Manager()
	{
	}
}
