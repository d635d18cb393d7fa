/*
 * Plays a sound by name: play loads the clip from a Resources sounds folder, and PlayAudioClip
 * routes it through this object's AudioSource, adding one if absent.
 */
using UnityEngine;
public class soundResources : MonoBehaviour {
    private AudioClip clip;
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    public void play(string str) {
        clip = Resources.Load("sounds/"+str, typeof(AudioClip)) as AudioClip;
        PlayAudioClip();
    }
    public void PlayAudioClip()
    {
        // A missing clip logs an error and plays nothing.
        if (clip == null)
        {
            Debug.LogError("1");
            return;
        }
        AudioSource source = this.gameObject.GetComponent<AudioSource>();
        if (source == null)
        {
            source = this.gameObject.AddComponent<AudioSource>();
        }
        source.clip = clip;
        source.Play();
    }
}
