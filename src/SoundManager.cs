/*
 * Singleton that plays sound effects and music from AudioSource arrays set in the Inspector,
 * indexed directly by eSfx and eMusic values, so array order must match enum order. The static
 * soundMode is shared by all calls: 0 silences effects, and music starts only when it is 1.
 * currMusicTrack records the requested track even while music is muted, so PlayMusic() can start
 * it later.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public enum eMusic
    {
        MUSIC_MAIN_MENU = 0,
        MUSIC_BARBER,
        MUSIC_OFF
    }

    public static SoundManager sInst;

    public enum eSfx
    {
        SFX_MENU_SELECT = 0,
	    SFX_MENU_CANCEL,
	    SFX_TOOL_SEELCT,
	    SFX_CAPTURE,
        SFX_SCISSORS_SNIP_01,
        SFX_SCISSORS_SNIP_02,
        SFX_SCISSORS_SNIP_03,
        SFX_CLIPPERS_IDLE,
        SFX_CLIPPERS_CUTTING,
        SFX_HAIRSPRAY,
        SFX_COMBING,
        SFX_AHHHS_01,
        SFX_AHHHS_02,
        SFX_AHHHS_03,
        SFX_AHHHS_04,
        SFX_TOOL_SWIPE,
        SFX_BUBBLES,
        SFX_TOWEL_DRY,
        SFX_BELL_ON_DOOR,
        SFX_HAIRDRYER,
        SFX_HAIRDRYER_OFF,
        SFX_GROWER_01,
        SFX_GROWER_02,
        SFX_GROWER_03,
        SFX_CLIP_01,
        SFX_CLIP_02,
        SFX_CLIP_03,
        SFX_CLIP_04,
        SFX_BUBBLING_01,
        SFX_BUBBLING_02,
        SFX_BUBBLING_03,
        SFX_COMBING_01,
        SFX_COMBING_02,
        SFX_COMBING_03
    }
    public static int soundMode = 1;

        public AudioSource[] sfx;

	    public AudioSource[] music;
        eMusic currMusicTrack = eMusic.MUSIC_OFF;


    void Awake()
    {
        Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
        sInst = this;
    }


    /// <summary>
    /// Defaults to interrupting, which restarts the clip even if it is already playing.
    /// </summary>
    public void PlaySound(eSfx sound)
    {
        PlaySound(sound, true);
    }

    /// <summary>
    /// Treats randomVariations consecutive eSfx entries starting at sound as one family and plays
    /// one at random: SFX_BUBBLING_01 with 3 picks BUBBLING_01, 02 or 03, since the integer
    /// Random.Range excludes its upper bound. Without interrupt, nothing plays while any member of
    /// the family is playing.
    /// </summary>
    public void PlaySound(eSfx sound, int randomVariations, bool interrupt)
    {
        //Don't playing anything if something in the family of sounds is already playing
        if (!interrupt)
        {
            for (int i = 0; i < randomVariations; i++)
            {
                if (sfx[(int)sound + i].isPlaying)
                    return;
            }
        }

        //else Play the random sound
        PlaySound(sound + UnityEngine.Random.Range(0, randomVariations), interrupt);
    }

    public void PlaySound(eSfx sound, bool interrupt)
        {
            if (soundMode == 0)
                return;

            if (sfx[(int)sound] == null)
            {
                Global.DebugLogError("No sound to play: " + sound);
                return;

            }

            // Without interrupt, a clip already playing is left to finish rather than restarted.
            if (interrupt)
                sfx[(int)sound].Play();
            else
            {
                if (!sfx[(int)sound].isPlaying)
                    sfx[(int)sound].Play();
            }
        }

        public void PlaySound(eSfx sound, float delay)
        {
            if (soundMode == 0)
                return;

            // The delay is in samples at 44100 Hz, whatever the clip's rate: a delay of 0.5 passes 22050.
            sfx[(int)sound].Play((ulong)(44100 * delay));
        }

        public void StopSound(eSfx sound)
        {
            // Out-of-range indexes and empty slots are ignored, so stopping an unassigned sound
            // does nothing.
            if ((int)sound < sfx.Length && sfx[(int)sound] != null)
            {
                sfx[(int)sound].Stop();
            }            
        }

        public void StopAllSounds()
        {
            for (int i=0; i < sfx.Length; i++)
	        {
                if (sfx[i] != null)
                    sfx[i].Stop();
	        }
        }

        /// <summary>
        /// Clearing currMusicTrack first defeats the same-track check in PlayMusic(eMusic), so the
        /// stored track starts again, for example after soundMode changes to 1.
        /// </summary>
        public void PlayMusic()
        {
            var song = currMusicTrack;
            currMusicTrack = eMusic.MUSIC_OFF;
            PlayMusic(song);
        }

        public void PlayMusic(eMusic musicTrack)
        {
            Global.DebugLog("Play music: " + musicTrack);

            if (currMusicTrack == musicTrack)
                return;

            StopMusic();

            currMusicTrack = musicTrack;
            // The track is recorded before this check, so a request made while muted can still be
            // started later by PlayMusic().
            if (soundMode != 1)
                return;
            music[(int)musicTrack].Play();
        }

        public void StopMusic()
        {
            if (currMusicTrack != eMusic.MUSIC_OFF)
                music[(int)currMusicTrack].Stop();

            currMusicTrack = eMusic.MUSIC_OFF;
        }
}
