using UnityEngine;

public class MusicStarter : MonoBehaviour
{
    public GameObject musicFab;

    // Use this for initialization
    void Start ()
	{
        // Only creates the music prefab when no object tagged Music exists. If the prefab carries
        // that tag, revisiting the scene cannot start a second copy.
        if(!GameObject.FindWithTag("Music"))
        {
            Instantiate(musicFab);
        }
	}
    void Update()
    {
        // any code in here would repeat every frame
    }
}
