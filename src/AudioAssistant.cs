/*
 * Plays named sound effects and cross-fades music through the first AudioSource on this object,
 * exposed through the static main instance. Awake fills a static name-to-clip table from the
 * inspector clips, so Shot only works once Awake has run. The effect mute flag is stored in
 * PlayerPrefs under "MuteEffect": Awake reads it, and MuteEffectsButton flips and saves it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioListener))]
public class AudioAssistant : MonoBehaviour {
	public static AudioAssistant main;

	private AudioSource sfx;

	public AudioClip audioDrop;
	public AudioClip audioGosterge;
	public AudioClip audioDeskbell;
	public AudioClip audioTurnSound;
	public AudioClip audioHandOver;
	public AudioClip audioFinishOK;
	public AudioClip audioNewBoard;
	public AudioClip audioSitBoard;



	private string currentTrack;

	private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	public static bool muteEffect = false;

	private float musicVolume = 0.34f;

	void Awake() {
		main = this;

		AudioSource[] sources = GetComponents<AudioSource>();
		sfx = sources[0];

		// The table is static and outlives this instance, and Dictionary.Add throws on a duplicate
		// key, so it is emptied before a second Awake registers the names again.
		clips.Clear();
		clips.Add("DropSound", audioDrop);
		clips.Add("Gosterge", audioGosterge);
		clips.Add("Deskbell", audioDeskbell);
		clips.Add("TurnSound", audioTurnSound);
		clips.Add("ElBitiris", audioHandOver);
		clips.Add("FinishOK", audioFinishOK);
		clips.Add("NewBoardSound", audioNewBoard);
		clips.Add("SitBoardSound", audioSitBoard);

		muteEffect = (PlayerPrefs.GetInt("MuteEffect") == 1);
	}

	public void PlayMusic(string track) {
		if (track != string.Empty) currentTrack = track;

		AudioClip clip = null;

		switch(track) {
		}

		StartCoroutine(main.CrossFade(clip));
	}

	/// <summary>
	/// Fades the current clip out over about one second, swaps in the new clip, then fades it back
	/// in to musicVolume. With musicVolume 0.34 and 0.5 s left, the volume is 0.17. Unscaled time
	/// keeps the fade running while Time.timeScale is 0.
	/// </summary>
	IEnumerator CrossFade(AudioClip to) {
		float delay = 1f;

		// The fade-out only runs if a clip is already set.
		if (sfx.clip != null) {
			while (delay > 0) {
				sfx.volume = delay * musicVolume;
				delay -= Time.unscaledDeltaTime;
				yield return 0;
			}
		}

		sfx.clip = to;

		if (to == null) {
			sfx.Stop();
			yield break;
		}

		delay = 0;
		if(!sfx.isPlaying) sfx.Play();
		while (delay < 1f) {
			sfx.volume = delay * musicVolume;
			delay += Time.unscaledDeltaTime;
			yield return 0;
		}

		sfx.volume = musicVolume;
	}

	/// <summary>
	/// Does nothing when muted, when the name is not registered, or when its slot was left empty.
	/// One-shots share the music source, so they play at its current volume.
	/// </summary>
	public static void Shot(string clip) {
		if (!muteEffect && clips.ContainsKey(clip)) {
			if(clips[clip] == null)
				return;
			main.sfx.PlayOneShot(clips[clip]);
		}
	}

	public static void MuteEffectsButton() {
		muteEffect = !muteEffect;
		PlayerPrefs.SetInt("MuteEffect", muteEffect ? 1 : 0);
		PlayerPrefs.Save();
	}
}
