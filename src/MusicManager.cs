using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip musicStart;
    public AudioClip musicLoop;
    public AudioSource musicSource1;

	// Use this for initialization
	void Start ()
    {
        // Keeps the music object alive across scene loads.
        DontDestroyOnLoad(gameObject);

        musicSource1.clip = musicLoop;
        musicSource1.loop = true;
        // The intro plays as a one-shot. The looping clip is scheduled on the DSP clock to start
        // exactly when the intro ends.
        musicSource1.PlayOneShot(musicStart);
        musicSource1.PlayScheduled(AudioSettings.dspTime + musicStart.length);
	}

    void Update()
    {
        // any code in here would repeat every frame
    }
}
