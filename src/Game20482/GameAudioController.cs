/*
 * Plays the merge sound for GameModel. Start sets the effect source to play once without looping,
 * then registers EffMute and PlayAddEff as GameModel's sound delegates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game20482
{
    public class GameAudioController : MonoBehaviour
    {
        public AudioSource effectSource;
        public AudioClip addScoreEff;

        void Start()
        {
            Singleton<GameModel>.Instance.d_effMute = EffMute;
            if (effectSource != null) {
                effectSource.playOnAwake = false;
                effectSource.loop = false;
            }
            Singleton<GameModel>.Instance.d_playAddEff = PlayAddEff;
        }

        void PlayAddEff() {
            // A muted source skips PlayOneShot, so EffMute(true) silences merges.
            if (effectSource != null && !effectSource.mute)
                effectSource.PlayOneShot(addScoreEff);
        }

        void EffMute(bool _on) {
            effectSource.mute = _on;
        }
    }
}
