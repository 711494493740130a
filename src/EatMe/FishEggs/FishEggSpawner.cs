/*
 * Spawns and tracks pooled fish eggs, looking each one up by its FishEggId. Server egg data is
 * turned into placed, scaled and active objects. Per-frame movement updates are applied at most
 * once per frame number. Removal disables an egg and first explodes the explosion types.
 */
using EatMe.Pool;
using EatMe.Character;
using Calleza.Packets;
using EatMe.Achievement;
using BranoVex.Audio;
using EatMe.Scripts.Util;
using System.Collections.Generic;
using Calleza.Enums;

namespace EatMe.FishEggs
{
    public class FishEggSpawner : PoolSpawner<ControllerFishEgg, FishEggData>
    {
	    /// <summary>
	    /// The singleton is registered under the generic base type, so the result is cast; the
	    /// as-cast yields null if that instance is not a FishEggSpawner.
	    /// </summary>
	    public static FishEggSpawner GetInstance ()
	    {
		    return MonoSingleton<PoolSpawner<ControllerFishEgg, FishEggData>>.Instance as FishEggSpawner;
	    }

        public void SpawnExistingFishEggs(FishEggData[] fishEggs)
        {
	        foreach (FishEggData f in fishEggs) {
		        // A duplicate id is only logged; the egg is still passed to SpawnItems below.
		        if (GetItem(f.FishEggId))
			        BranoVex.Util.Debug.LogError ("Spawning fish egg: " + f.FishEggId + " already exists!");
	        }

            SpawnItems(fishEggs)
                .ForEach((ControllerFishEgg egg) =>
                {
	                egg.gameObject.name = "FishEgg_" + egg.FishEggData.FishEggId;
	                egg.transform.position = new UnityEngine.Vector3(egg.FishEggData.StartPosition.X, egg.FishEggData.StartPosition.Y, DepthZ);
	                // Scale equals the diameter, so radius 1.5 gives a uniform scale of 3.
	                egg.transform.localScale = UnityEngine.Vector3.one * 2 * egg.FishEggData.radius;
	                egg.gameObject.SetActive(true);
	                
	                // The lay-egg achievement count and sound apply only when the egg's eater is
	                // the local player.
	                CharacterController controller = CharacterManager.Instance.GetCharacterController(egg.FishEggData.EaterId);
	                if (controller != null && controller.IsMyPlayer)
	                {
	                	AchievementService.Instance.UpdateLayEggCount(1);
						AudioService.Instance.PlaySoundFx(Sound.FishLayEgg);
	                }
                });
        }

		public void SpawnNewFishEggs(FishEggData[] fishEggs)
		{
			SpawnExistingFishEggs(fishEggs);
		}

		public void UpdateFishEggFrameData(long frame, IEnumerable<FishEggData> fishEggData)
		{
			foreach (FishEggData data in fishEggData)
			{
				ControllerFishEgg egg = GetItem(data.FishEggId);
				// The frame guard skips stale or repeated data: after frame 10 is applied, further
				// data for frame 10 or 9 is ignored, while frame 11 is applied.
				if(egg != null && egg.processedAtFrame < frame) {
					egg.processedAtFrame = frame;
					egg.UpdatePosition((UnityEngine.Vector3) data.StartPosition.ToVector2(),
					                   data.EndPosition.ToVector2(),
					                   (UnityEngine.Vector3) data.Velocity.ToVector2());
				}
			}
		}
		
		public void RemoveFishEgg(long eggId)
		{
			ControllerFishEgg egg = GetItem(eggId);

			if(egg != null)
			{
				// Both explosion types play a 5f explosion before the egg is returned to the pool.
				if(egg.FishEggData.type == FishEggType.EXPLOSION|| egg.FishEggData.type == FishEggType.EXPLOSION_II) {
					BranoVex.Util.Debug.Log("#eggs Explode: " + eggId);
					egg.Explode(5f);
				}
				Disable(egg);
			}
		}

		public void RemoveAllFishEggs(bool forceCleanup)
		{
			DisableAllItems(forceCleanup);
		}


		public ControllerFishEgg GetFishEgg(short fishEggId)
		{
			return GetItem(fishEggId);
		}
	}
}
