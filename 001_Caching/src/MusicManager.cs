/*
 * Plays the song through the AudioSource and, each frame, turns its sample position into seconds
 * plus a stored calibration offset, then passes that time to the note manager. PrepareForSong
 * assigns the clip and computes beat times, and StartGame then starts playback and marks the game
 * as started. Update pauses the source whenever the game state is not Playing and remembers a
 * pause so the smoothed clock can be reseeded on resume. When the music stops while the state is
 * still Playing, it ends the game exactly once, using the tutorial manager in the tutorial scene.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
    public static MusicManager instance;
    public bool autoMode = false;

    private bool gameStarted = false;

    public AbstractGameManager gameManager;
    public AbstractNoteManager noteManager;

    public float calibrationTime = 0;

    public float preferredMusicVolume;

    public double audioCurrentPlaybackTime;

    public bool audioStarted = false;

    public double derivedAudioPlaybackTime;
    
    public double audioPlaybackDeltaTime;
    public int audioPlaybackDeltaTimeCount;
    
    public double deltaTime;

    public double audioTime;
    
    public bool wasPauseOnLastUpdate;

    public AudioSource source;
    
    void Awake () {
        instance = this;

        // Persisted offset added to every audio time sent to notes; defaults to 0 if never saved.
        calibrationTime = PlayerPrefs.GetFloat("CalibrationTime", 0);

        preferredMusicVolume = PlayerPrefs.GetFloat("PreferredMusicVolume", 0.7f);

        source = GetComponent<AudioSource>();

        source.volume = preferredMusicVolume;
    }
    
    void Update () {

        if(gameManager.gameState != GameState.Playing && source.isPlaying){
            source.Pause();
        }

        if (source.isPlaying){
            // The sample position divided by the sample rate gives seconds; for example, 88200
            // samples at 44100 Hz gives 2.0 s.
            double temp = (float) source.timeSamples / (float) source.clip.frequency;
            audioPlaybackDeltaTime = temp - audioCurrentPlaybackTime;
                     
            audioCurrentPlaybackTime = temp;

            // The first frame seeds the smoothed clock from the real position, and later frames
            // add the frame time to it.
            if(audioStarted || audioCurrentPlaybackTime > 0.1){

                derivedAudioPlaybackTime = derivedAudioPlaybackTime + Time.deltaTime;

            } else {

                audioStarted = true;

                derivedAudioPlaybackTime = audioCurrentPlaybackTime;
            }

            if(wasPauseOnLastUpdate){

                // After a pause, the accumulated clock is resynchronised to the true position.
                derivedAudioPlaybackTime = audioCurrentPlaybackTime;

                wasPauseOnLastUpdate = false;
            }

            deltaTime = Time.fixedDeltaTime;

            // Notes use the sample-based time, not derivedAudioPlaybackTime.
            audioTime = temp + calibrationTime;

            noteManager.UpdateNotes(audioTime);

        } else if(gameManager.gameState == GameState.Paused){

            wasPauseOnLastUpdate = true;

        } else if(gameManager.gameState == GameState.Playing){

            // Before StartGame, a stopped source while Playing does nothing; afterwards the flag
            // is cleared so GameOver runs only once.
            if (!gameStarted) return;

            gameStarted = false;

            if (Application.loadedLevelName.Equals(Scenes.Tutorial)){
                TutorialSceneGameManager.instance.GameOver();
            } else {
                gameManager.GameOver();
            }
        }
    }

    public void PrepareForSong(Song song) {
        AudioClip theClip;
        
        audioCurrentPlaybackTime = 0;

        theClip = SceneParameters.Game.audioClip;
        GameSceneMetronome.instance.EvaluateBeatTimes(song.notes, theClip.length);
        
        source.clip = theClip;
    }

    public void StartGame() {
        gameStarted = true;
        source.Play();

        if(GameSceneMultiplayerManager.instance != null){
            GameSceneMultiplayerManager.instance.OnMusicStarted();
        }
    }
}
