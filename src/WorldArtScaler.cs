/*
 * Resizes this object to match the world size, using cached world data at Start and, outside the
 * tutorial, any later world-info packet.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network;
using Calleza.Packets;

public class WorldArtScaler : MonoBehaviour {

	private float scale;
    public bool IsTutorial;

    void Start() {
        if (!IsTutorial) {
            Server.INSTANCE.RegisterPacketListeners(this);
        }
        if(EatMe.Scripts.GameData.GameDataContainer.WorldData != null) { 
            UpdateScale(EatMe.Scripts.GameData.GameDataContainer.WorldData);
        }
	}

	[PacketListener]
	private void OnReceivedWorldData (SM_WORLD_INFO packet)
	{
        UpdateScale(packet.WorldData);
    }

    void UpdateScale(WorldData worldData) { 
        // World size is measured against 600, so 1200 gives a scale of 2 and 300 gives 0.5.
        scale = 1f * worldData.WorldWidthAndHeight / 600f;
        BranoVex.Util.Debug.Log("World scale : " + scale);
		// Z stays 1, so only the x-y plane is resized.
		transform.localScale = new Vector3 (scale, scale, 1);

    }
}
