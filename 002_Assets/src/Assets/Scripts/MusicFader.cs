/*
 * Fades music in and out on one AudioSource and steps through a MusicDesc's clip sequence. FadeIn
 * loads the first clip and starts the fade, and Update must run every frame to advance the timer,
 * move the volume and start the next clip when one ends. FadeOut ramps from the current volume to
 * silence, then stops the source and clears its clip and description.
 */
using UnityEngine;

[System.Serializable]
public class MusicFader
{
    public AudioSource source;
    
    /// <summary>
    /// Target volume: fades move toward it, and the source follows it directly only in normal mode.
    /// </summary>
    private float volume;
    
    
    private const int MODE_FADEIN = 0;
    private const int MODE_NORMAL = 1;
    private const int MODE_FADEOUT = 2;
    private const int MODE_STOPPED = 3;
    
    private int faderMode = MODE_STOPPED;
    
    private float fadeTimer;
    private float fadeTimeEnd;
    private float fadeVolumeStart;
    
    private MusicDesc musicDesc;
    private int clipIndex = 0;
    
    public MusicFader(AudioSource source)
    {
        this.source = source;
        // Starts silent so the first fade-in ramps up from zero.
        this.source.volume = 0.0f;
    }
    

    public void SetVolume(float volume)
    {
        this.volume = volume;
        if(faderMode == MODE_NORMAL)
        {
            source.volume = volume;
        }
    }
    
    public void Update()
    {
        fadeTimer += Time.deltaTime;
        switch(faderMode)
        {
        case MODE_FADEIN:
            // Lerp clamps the fraction, so with start 0, target 0.8 and a 1 s fade, 0.5 s elapsed
            // gives 0.4 and anything past the end holds 0.8.
            source.volume = Mathf.Lerp( fadeVolumeStart , volume, fadeTimer/fadeTimeEnd) ;
            if(fadeTimer > fadeTimeEnd)
            {
                faderMode = MODE_NORMAL;
            }
            break;
        case MODE_NORMAL:
            break;
        case MODE_FADEOUT:
            source.volume = Mathf.Lerp( fadeVolumeStart, 0.0f, fadeTimer/fadeTimeEnd) ;
            if(fadeTimer > fadeTimeEnd)
            {
                faderMode = MODE_STOPPED;
                musicDesc = null;
                source.Stop();
                source.volume = 0.0f;
                source.clip = null;
            }
            break;
        case MODE_STOPPED:
            break;
        }
        
        // When a clip finishes during any active mode, the next one in the sequence starts.
        if(faderMode != MODE_STOPPED && !source.isPlaying) PlayNext();
    }
    
    /// <summary>
    /// Indices are 1-based clip numbers, and a negative entry -n jumps to position n-1; for
    /// example, {1,2,-2} plays clip 1, then clip 2, then repeats clip 2.
    /// </summary>
    private void PlayNext()
    {
        var index  = musicDesc.indices[clipIndex];
        if(index < 0)
        {
            clipIndex = ((-index)-1);
            index = musicDesc.indices[clipIndex];
        }
        
        source.clip = musicDesc.clips[index-1];
        source.Play();
        clipIndex++;
    }
    
    
    public float GetVolume()
    {
        return source.volume;
    }
    
    public float GetTime()
    {
        // Returns zero rather than a stale position when nothing is playing.
        if(source.isPlaying)
        {
            return source.time;
        }
        else
        {
            return 0.0f;
        }
    }
    
    

   
    public void FadeIn(MusicDesc musicDesc, float timeOffset, float fadeInTime)
    {
        if(source.isPlaying) source.Stop();
        this.musicDesc = musicDesc;
        clipIndex = 0;
        PlayNext();
        // Set after PlayNext assigns the clip, so it seeks within that first clip, with negative
        // offsets clamped to 0.
        source.time = Mathf.Max(0, timeOffset);
        faderMode = MODE_FADEIN;
        
        fadeTimer = 0.0f;
        fadeTimeEnd = fadeInTime;
        // Starts from the source's current volume, so interrupting a fade-out continues from its
        // level instead of jumping.
        fadeVolumeStart = source.volume;
    }
    
    public void FadeOut(float fadeOutTime)
    {
        // Skipped when stopped, where no description or clip is loaded for Update to continue.
        if(faderMode != MODE_STOPPED)
        {
            faderMode = MODE_FADEOUT;
            fadeTimer = 0.0f;
            fadeTimeEnd = fadeOutTime;
            fadeVolumeStart = source.volume;
        }
    }
    
    
    
    public override string ToString()
    {
        return string.Format("clip: {0} time: {1:0.00} vol: {2:0.00}", source.clip ? source.clip.name : "no clip", source.time, source.volume);
    }
}
