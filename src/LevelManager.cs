using UnityEngine;
using UnityEngine.UI;
//管理本关开始时候初始化
public class LevelManager : MonoBehaviour {
	/// <summary>
	/// Empty constructor; Unity builds MonoBehaviours itself.
	/// </summary>
	public LevelManager()
	{
	}
	
	void Start ()
	{
		// Rescans saveable objects first so the jit save and load cover this scene.
		GameManager.Instance.UpdateArchiveObjects ();
		Base[] bases = new Base[0];
		
		bool isLevelSaved = false; //存档
		// Keyed by the object name, so two levels whose managers share a name share this flag.
		GameManager.Instance.archive.Load (name, ref isLevelSaved);
		
		if (!isLevelSaved) {  //如果没有存储过 存储init
			bases = FindObjectsOfType<Base> ();
			for (int i = 0; i < bases.Length; i ++) {
				if (bases [i] is IMementoAction) {
					(bases [i] as IMementoAction).CreateMem (ConstValues.ArchiveName.INIT);
				}
			}
		} else {
			// Keyed by the object name like the flag above, so the key is the same in every run.
			string timelineName = "timeline" + name;
			bool isSaveTimeline = false;
			GameManager.Instance.archive.Load (timelineName, ref isSaveTimeline); 
			if (isSaveTimeline) {
				// Always true here, since bases is only filled in the other branch.
				if (bases.Length == 0) {//避免重复搜索
					bases = FindObjectsOfType<Base> ();
				}
				for (int i = 0; i < bases.Length; i ++) {
					if (bases [i] is IMementoAction) {
						(bases [i] as IMementoAction).RestoreMem (timelineName);
					}
				}
			}
		}
	}
}
