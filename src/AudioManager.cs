using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // Each sound is an AudioSource on a child named after it.
    public void PlayAudio(string name)
    {
        transform.Find(name).GetComponent<AudioSource>().Play();
    }
}
