/*
 * Plays a timed sequence of UnityEvents and reports progress to LPAnalysis: it sends "Menu" at
 * start and "Movie" after the last event fires.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class MovieControl : MonoBehaviour {

    [SerializeField]
    private MovieContent[] contents;
    
    [System.Serializable]
    private struct MovieContent
    {
        [Tooltip("内容持续时间")]
        public float duration;
        [Tooltip("内容事件")]
        public UnityEvent evt;
    }

    // Use this for initialization
    void Start () {
        LPAnalysis.UploadAccompolishedLevel("Menu");
        StartCoroutine(TimelineCor());
    }

    IEnumerator TimelineCor()
    {
        for (int i = 0; i < contents.Length; i++)
        {
            // Each duration is the wait before its own event, so durations 2 and 3 fire the events
            // at 2 s and 5 s; an empty array sends no "Movie" report.
            yield return new WaitForSeconds(contents[i].duration);
            contents[i].evt.Invoke();
            if (i==contents.Length-1)
            {
                LPAnalysis.UploadAccompolishedLevel("Movie");
            }
        }
    }

    public void LoadLevel( string name)
    {
        GameManager.Instance.NextScene(name);
    }
}
