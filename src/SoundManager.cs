/*
 * Plays music and sound effects through one AudioSource that Start adds to this object, along with
 * an AudioListener. Start also restores music and effect volumes from PlayerPrefs, saving defaults
 * on first run. Each play method first checks the "sound" key and does nothing unless it is 1.
 * Music volume has a floor of 0.001: setMusicVolume pauses the source at that floor and resumes it
 * when a higher value comes. Effects go through playClipWithAudioClip on the same source, scaled
 * against the music volume. Start must run before any play or volume call, since source is created
 * there.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : Singleton<SoundManager>
{

		public enum Fade
		{
				In,
				Out
		}

		AudioSource source;

		public bool isMusicOn { get; set; }

		public bool isSFXOn { get; set; }

		public void playItemFoundEffect ()
		{
		}

		public void playButtonTapMusic ()
		{
		}

		bool isPause = false;

		/// <summary>
		/// source stays null until this runs, so the play and volume methods rely on it having run
		/// first.
		/// </summary>
		public void Start ()
		{
				Debug.Log ("***** sound start");
				source = this.gameObject.AddComponent<AudioSource> ();
				this.gameObject.AddComponent<AudioListener> ();
		
				if (PlayerPrefs.HasKey ("musicVolume")) {
						setMusicVolume (PlayerPrefs.GetFloat ("musicVolume"));
				} else {
						PlayerPrefs.SetFloat ("musicVolume", 0.4f);
						setMusicVolume (0.4f);
				}

				if (PlayerPrefs.HasKey ("sfxVolume")) {
						setSfxVolume (PlayerPrefs.GetFloat ("sfxVolume"));
				} else {
						// When no value is saved, the default 1.0 is stored without going through
						// setSfxVolume.
						PlayerPrefs.SetFloat ("sfxVolume", sfxVolume);
				}
				FootClip =Resources.Load("Sounds/FootStep") as AudioClip;
				Jump=Resources.Load("Sounds/Jump") as AudioClip;
				isConfigured = true;
		}

		/// <summary>
		/// OnApplicationQuit writes the same two keys in the same way.
		/// </summary>
		public void OnApplicationPause ()
		{
				if (isMusicOn == true) {

						PlayerPrefs.SetInt ("SCUnityisMusicOn", 0);
				} else {
						PlayerPrefs.SetInt ("SCUnityisMusicOn", 1);
				}


				if (isSFXOn == true) {
						PlayerPrefs.SetInt ("SCUnityisSFXOn", 0);
				} else {
						PlayerPrefs.SetInt ("SCUnityisSFXOn", 1);
				}
				PlayerPrefs.Save ();
		}

		public void OnApplicationQuit ()
		{

				if (isMusicOn == true) {
						PlayerPrefs.SetInt ("SCUnityisMusicOn", 0);
				} else {
						PlayerPrefs.SetInt ("SCUnityisMusicOn", 1);
				}
		
				if (isSFXOn == true) {
						PlayerPrefs.SetInt ("SCUnityisSFXOn", 0);
				} else {
						PlayerPrefs.SetInt ("SCUnityisSFXOn", 1);
				}
		
				// Saved here and on pause, so a killed app keeps the values.
				PlayerPrefs.Save ();
		}

		/// <summary>
		/// Not saved to disk here; the Save in OnApplicationPause or OnApplicationQuit writes these
		/// values.
		/// </summary>
		public void persistSettings ()
		{
				PlayerPrefs.SetFloat ("sfxVolume", sfxVolume);
				PlayerPrefs.SetFloat ("musicVolume", source.audio.volume);
		}

		public void playBackGroundMusicWithFileName (string clipName)
		{
				AudioClip backGroundMusic = Resources.Load ("Sounds/" + clipName) as AudioClip;
				if (PlayerPrefs.GetInt ("sound") == 1) 
				{
					stopBackgroundMusic ();
					source.clip = backGroundMusic;
					source.loop = true;
					// setMusicVolume never goes below 0.001, so music held at that floor is not
					// started.
					if (source.audio.volume > 0.001f) {
							source.Play ();
					}
				}
		}
		public void playBackGroundMusic()
		{
			if (PlayerPrefs.GetInt ("sound") == 1) 
			{
				stopBackgroundMusic ();
				
				source.clip = bgClip;
				source.loop = true;
				if (source.audio.volume > 0.001f) {
					source.Play ();
				}
			}
		}
		string musicBasePath = "Audio/music/";
		string sfxBasePath = "Audio/sfx/";

		/// <summary>
		/// e.g. sfxVolume 1 and music 0.4 give vol 2.5, which plays at 2.5 × 0.4 = 1; at volume 0
		/// the divisor is 0.001 instead.
		/// </summary>
		public void playClipWithAudioClip (AudioClip clip)
		{
				float vol;
				if (source.audio.volume > 0.0f) {
						vol = sfxVolume / source.audio.volume;
				}
				else {

						vol = sfxVolume / 0.001f;
				}
				// Effects share the music source and PlayOneShot scales by its volume, so dividing by
				// it plays them at sfxVolume.
				source.PlayOneShot (clip, vol);
		}

		float sfxVolume = 1.0f;

		public AudioClip bgClip;
		public AudioClip GameOverClip;
		public AudioClip ShootClip;
		public AudioClip FootClip;
		public AudioClip Jump;
		public void playClipWithFileName (string clipName)
		{
			if (PlayerPrefs.GetInt ("sound") == 1) 
			{
				AudioClip clip = Resources.Load ("Sounds/"+clipName) as AudioClip;
				playClipWithAudioClip (clip);
			}
		}
		public void playFoot ()
		{
			if (PlayerPrefs.GetInt ("sound") == 1)
			{
				playClipWithAudioClip (FootClip);
			}
		}
		public void playJump ()
		{
			if (PlayerPrefs.GetInt ("sound") == 1)
			{
				playClipWithAudioClip (Jump);
			}
		}
		public void playClip ()
		{
			if (PlayerPrefs.GetInt ("sound") == 1) 
			{
			playClipWithAudioClip (ShootClip);
			}
		}
		public void playClipWithFile(string name)
		{
			if (PlayerPrefs.GetInt ("sound") == 1) 
			{
				AudioClip clip = Resources.Load ("Sounds/" + name) as AudioClip;
				playClipWithAudioClip (clip);
			}
		}

		/// <summary>
		/// With "sound" at 0 the source is left as it is.
		/// </summary>
		public void stopBackgroundMusic ()
		{
			if (PlayerPrefs.GetInt ("sound") == 1) 
			{
				if (source != null ) {
					source.Stop ();
				}
			}
		}

		public void pauseMusic ()
		{
				source.Pause ();
		}

		public void resumeMusic ()
		{
				source.Play ();
		}

		/// <summary>
		/// Runs as a coroutine, so it has to be started with StartCoroutine. Each pass moves i by
		/// deltaTime / timer, so i reaches 1 in about timer seconds; Lerp clamps i past 1 to the
		/// end volume.
		/// </summary>
		public IEnumerator FadeAudio (float timer, Fade fadeType)
		{
				float start = fadeType == Fade.In ? 0.0f : 1.0f;
				float end = fadeType == Fade.In ? 1.0f : 0.0f;
				float i = 0.0f;
				float step = 1.0f / timer;
		
				while (i <= 1.0f) {
						i += step * Time.deltaTime;
						source.audio.volume = Mathf.Lerp (start, end, i);
						yield return new WaitForSeconds (step * Time.deltaTime);
				}
		}

		/// <summary>
		/// Values above 1 become 1, and (0.001, 1] is used as given. Anything lower sets 0.001 and
		/// pauses the source, and isPause lets the next audible value resume it: 0 pauses, then 0.5
		/// resumes at 0.5.
		/// </summary>
		public void setMusicVolume (float vol)
		{
				if (vol > 1.0f) {
						if (isPause) {
								isPause = false;
								resumeMusic ();
						}

						source.audio.volume = 1.0f;
				} else if (vol > 0.001f) {
						if (isPause) {
								isPause = false;
								resumeMusic ();
						}
						
						source.audio.volume = vol;
				} else {
						source.audio.volume = 0.001f;
						isPause = true;    
						pauseMusic ();
				}
		}
    
		/// <summary>
		/// Caps values above 1 at 1.
		/// </summary>
		public void setSfxVolume (float vol)
		{
				if (vol > 1.0f) {
						sfxVolume = 1.0f;
				} else {
						sfxVolume = vol;
				}
		}

		public float getMusicVolume ()
		{
				return source.audio.volume;
		}
		public bool isConfigured;
		/// <summary>
		/// Being protected, the constructor cannot be called with new from outside this class and
		/// its subclasses.
		/// </summary>
		protected SoundManager ()
		{
		}
}
