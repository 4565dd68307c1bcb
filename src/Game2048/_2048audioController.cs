/*
 * Plays the merge sound and applies mute on request. Start registers both methods as PlayerModel
 * delegates and makes the source neither play on awake nor loop, so each PlayOneShot sounds once.
 */
using UnityEngine;

namespace Game2048
{
    public class _2048audioController : MonoBehaviour
    {
        public AudioSource eff;

        public AudioClip addScoreEff;
        // Use this for initialization
        void Start()
        {
            Singleton<PlayerModel>.Instance.d_effMute = EffMute;
            if (eff != null)
            {
                eff.playOnAwake = false;
                eff.loop = false;
            }
            Singleton<PlayerModel>.Instance.d_playAddEff = PlayAddEff;
        }

        void PlayAddEff()
        {
            if (eff != null && !eff.mute)
            {
                eff.PlayOneShot(addScoreEff);
            }
        }

        void EffMute(bool _on)
        {
            eff.mute = _on;
        }
    }
}
