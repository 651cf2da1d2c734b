/*
 * A persistent music controller that cross-fades between two AudioSources on the same object. Each
 * frame, during a wave outside the XMASSACRE game, it counts living enemies near the player and
 * moves among the Danger, Messy and Attack tracks. SetMode switches tracks by fading the active
 * fader out and the other in at the same offset within a fixed period. The static instance is set
 * in Awake and kept across scene loads.
 */
using UnityEngine;

[System.Serializable]
public class MusicScript : MonoBehaviour
{
    /// <summary>
    /// Evaluates to 550/60 ≈ 9.17; SetMode wraps the outgoing track's time by this value to get the
    /// incoming track's start offset.
    /// </summary>
    public static float targetBPS = (5 * 110) / 60.0f;
    
    public MusicDesc[] tryme;
    public MusicDesc[] musicDescs;
    
    private MusicDesc currentMusicDesc = null;
    
    private static MusicScript instance;
    
    private MusicFader[] musicFaders;
    
    public static MusicScript GetInstance()
    {
        return instance;
    }
    
    
    public void Awake()
    {
        // musicDescs is overwritten with tryme, so tryme is the list FindMusicDesc actually
        // searches.
        musicDescs = tryme;


        instance = this; 
        DontDestroyOnLoad(this); 
        
        var sources = GetComponents(typeof(AudioSource));
        
        musicFaders  = new MusicFader[sources.Length];
        
        var cnt = 0;
        foreach(AudioSource source in sources)
        {
            musicFaders[cnt++] = new MusicFader(source);
        }
        // Update and SetMode index exactly two faders, so any other AudioSource count is rejected.
        if(musicFaders.Length != 2) throw new System.Exception("There should be 2 music faders");
    }
    
    public void Start()
    {
    }
    
    private static Wave GetWave()
    {
        Wave wave = null ;
        var waveSpawner = WaveSpawner.GetInstance();
        if(waveSpawner) wave = waveSpawner.GetWave();
        return wave;
    }
    
    public void Update()
    {
        var sys = FLSystem.GetInstance();
        
        if(sys)
        {
            var xmasMode = (Persistent.GetGameOptions().gameID == "XMASSACRE");
            var wave = GetWave();
            if(wave != null && !xmasMode)
            {
                var player = sys.GetPlayer();
                if(player)
                {   
                    var playerTransform = player.transform;
                    int closeEnemyCount = 0;
                    int veryCloseEnemyCount = 0;
                    // With these values, Messy switches to Attack when at least 2 living enemies
                    // are under 30, Danger or Xmas switches to Messy when at least 2 are under 80,
                    // and Messy or Attack falls back to Danger when none is under 80.
                    int closeDistance = 80;
                    int veryCloseDistance = 30;
                    int enemiesClose = 2;
                    int enemiesVeryClose = 2;
                    foreach(GameObject obj in wave.GetEnemies())
                    {
                        if(obj)
                        {
                            var script = obj.GetComponent<EnemyScript>();
                            if(script.IsAlive())
                            {
                                float atlasDistance = Utils.GetAtlasDistance(obj.transform, playerTransform);
                                
                                if(atlasDistance < closeDistance) closeEnemyCount++;
                                if(atlasDistance < veryCloseDistance) veryCloseEnemyCount++;
                            }
                        }
                    }
                    
                    // currentMusicDesc must already be set by an earlier SetMode, since its name
                    // is read without a null check.
                    if(currentMusicDesc.name == "Messy")
                    {
                        if(veryCloseEnemyCount >= enemiesVeryClose) SetMode("Attack", 0.5f);
                        else if(closeEnemyCount == 0) SetMode("Danger", 0.5f);
                    }
                    else if (currentMusicDesc.name == "Danger" || currentMusicDesc.name == "Xmas")
                    {
                        if(closeEnemyCount >= enemiesClose) SetMode("Messy", 0.5f);
                    }
                    else if (currentMusicDesc.name == "Attack")
                    {
                        if(closeEnemyCount == 0) SetMode("Danger", 0.5f);
                    }
                }
            }
        }
        
        // Faders are ticked every frame even without a wave or player, so fades already in
        // progress still finish.
        musicFaders[0].Update();
        musicFaders[1].Update();
    }
    
    private MusicDesc FindMusicDesc(string musicName)
    {
        // Linear search by name: the first match wins, and an unknown name yields null.
        for(var i = 0; i < musicDescs.Length; i++)
        {
            if(musicDescs[i].name == musicName)
            {
                return musicDescs[i];
            }
        }
        return null;
    }
    
    
    
    private int currentFader = 0;
    
    public void SetMode(string musicName, float fadeInTime)
    {
        // During play in the XMASSACRE game the three combat tracks map to Xmas, so switching
        // among them keeps the same track and starts no fade.
        if(GameState.GetState() == GameState.GAME)
        {
          var options =  Persistent.GetGameOptions();
          if(options != null)
          {
            if(options.gameID == "XMASSACRE")
            {
              if(musicName == "Danger" || musicName == "Attack" || musicName == "Messy")
              {
                musicName = "Xmas";
              }
            }
          }
        }
        // Requesting the track already playing does nothing.
        if(currentMusicDesc == null || currentMusicDesc.name != musicName)
        {
            var fader = musicFaders[currentFader];
            // Example: an outgoing track at 20 s gives Repeat(20, 9.17) ≈ 1.67, the start offset
            // passed to the incoming fader.
            var fadingOutTime = Mathf.Repeat(fader.GetTime(), targetBPS);
            fader.FadeOut(fadeInTime);
            
            // The two faders alternate, 0 then 1 then 0.
            currentFader = 1-currentFader;
            var newFader = musicFaders[currentFader];
            currentMusicDesc = FindMusicDesc(musicName);
            newFader.FadeIn(currentMusicDesc ,fadingOutTime, fadeInTime);
        }
    }
    
    public void SetVolume(float volume)
    {
        musicFaders[0].SetVolume(volume);
        musicFaders[1].SetVolume(volume);
    }
}
