/*
 * Drives one pooled sea-weed object. SetSeaWeedData gives it an id, size and position. SetMode
 * raises or lowers the spikes through an animator flag with a sound, and ShowElectricEffect
 * records the eater it trapped. ExecuteDeathAnimation undoes this: it frees the trapped eater
 * through CharacterManager, moves the object away and resets SeaWeedId to -1 so IsUsing reads
 * false. IsFishClose supplies the distance test the spawner uses to choose the mode.
 */
using EatMe.Character;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.SeaWeed
{
    public class SeaWeedController : MonoBehaviour
    {
        private const short DISABLED_ID = -1;
        private const int DEPTH = 0;
        public Animator animator;
        public ParticleSystem ElectricEffect;

        private static string SEA_WEED_SPIKES = "spikes";

        public short SeaWeedId { get; private set; }
        public bool IsUsing { get { return SeaWeedId != DISABLED_ID; } }

        /// <summary>
        /// Holds the eater trapped by this sea weed until ExecuteDeathAnimation releases it, and -1
        /// means none.
        /// </summary>
        private short trappedEaterId = DISABLED_ID;

        private void Awake()
        {
            SeaWeedId = DISABLED_ID;
            if (ElectricEffect != null)
            {
                ElectricEffect.gameObject.SetActive(false);
            }
        }

        private void Update()
        {
            // Pressing D or F switches the spikes directly, outside the spawner's distance check.
            if (Input.GetKeyDown(KeyCode.D))
            {
                SetDanger();
            }
            else if (Input.GetKeyDown(KeyCode.F))
            {
                SetHarmless();
            }
        }

        public void SetSeaWeedData(SeaWeedData seaWeedData)
        {
            // The radius scales x and y equally, so the sprite and the electric effect sized from
            // localScale.x match it.
            transform.localScale = new Vector3(seaWeedData.radius, seaWeedData.radius, 1);
            gameObject.name = "SeaWeed_" + seaWeedData.SeaWeedId;

            SeaWeedId = seaWeedData.SeaWeedId;
            transform.position = new Vector3(seaWeedData.Position.X, seaWeedData.Position.Y, 0);
        }

        public void ShowElectricEffect(short trapped)
        {
            // Stored so ExecuteDeathAnimation can tell CharacterManager which eater to free.
            trappedEaterId = trapped;
            SetMode(SeaWeedMode.Danger);
            ElectricEffect.gameObject.SetActive(true);

            particleSize ps = ElectricEffect.GetComponent<particleSize>();
            if(ps != null)
            {
                // The particle size follows localScale.x, which SetSeaWeedData set to the radius.
                ps.SetParticleSize(transform.localScale.x);
            }
        }

        public bool IsFishClose(EatMe.Character.CharacterController characterController)
        {
            // The threshold grows with the fish's scale. For example, danger distance 2 and
            // FishScale 0.5 give 2.5, so a fish 2.4 units away counts as close.
            return Mathf.Abs(Vector3.Distance(characterController.transform.position, transform.position)) <= GameDataContainer.WorldData.SeaWeedDangerDistance + characterController.FishScale;
        }

        public void ExecuteDeathAnimation()
        {
            if (ElectricEffect != null)
            {
                ElectricEffect.gameObject.SetActive(false);
            }

            // The id is cleared after freeing so a second call does not free the same eater again.
            if (trappedEaterId != DISABLED_ID && MonoSingleton<CharacterManager>.Instance != null)
            {
                MonoSingleton<CharacterManager>.Instance.FreedFromSeaWeed(trappedEaterId);
                trappedEaterId = DISABLED_ID;
            }
            SetMode(SeaWeedMode.Harmless);
            // Moves the pooled object to a point whose x, y and z all equal the world's
            // width-and-height value.
            transform.position = Vector3.one * GameDataContainer.WorldData.WorldWidthAndHeight;
            gameObject.name = "SeaWeed";
            SeaWeedId = DISABLED_ID;
        }

        public void SetMode(SeaWeedMode mode)
        {
            switch (mode)
            {
                case SeaWeedMode.Danger:
                    SetDanger();
                    break;
                case SeaWeedMode.Harmless:
                    SetHarmless();
                    break;
            }
        }

        private void SetDanger()
        {
            // Checking the current flag plays the spines-out sound only on an actual change, so
            // repeated Danger calls from the spawner's loop stay silent.
            if (animator != null && !animator.GetBool(SEA_WEED_SPIKES))
            {
                MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.SpinesOut, false);
                animator.SetBool(SEA_WEED_SPIKES, true);
            }
        }

        private void SetHarmless()
        {
            // Likewise, the spines-in sound plays only when the spikes were out.
            if (animator != null && animator.GetBool(SEA_WEED_SPIKES))
            {
                MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.SpinesIn, false);
                animator.SetBool(SEA_WEED_SPIKES, false);
            }
        }
    }
}
