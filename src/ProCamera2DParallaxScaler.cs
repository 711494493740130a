/*
 * When world data arrives, halves the world size and gives each parallax layer that has a
 * ParallaxLayerSize a speed that shrinks as its size grows.
 */
using UnityEngine;
using Calleza.Packets;
using Com.LuisPedroFonseca.ProCamera2D;

public class ProCamera2DParallaxScaler : MonoBehaviour {

	public ProCamera2DParallax ParallaxX;
	public ProCamera2DParallax ParallaxY;

	float max;
	public void OnReceivedWorldData(WorldData worldData){
		SetWorldSize(worldData.WorldWidthAndHeight);
	}

	void SetWorldSize(float WorldWidthAndHeight){
		max = WorldWidthAndHeight/2;
		ParallaxX.ParallaxLayers.ForEach(layer=>{
			var parallaxLayerSize = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();
			if(parallaxLayerSize!=null){
				// With world 100, max is 50 and x 10 gives speed 0.8, while x 50 gives 0; layers
				// lacking the component keep their speed.
				layer.Speed = (max-parallaxLayerSize.x)/max;
			}
		});
		ParallaxY.ParallaxLayers.ForEach(layer=>{
			var parallaxLayerSize = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();
			if(parallaxLayerSize!=null){
				layer.Speed = (max-parallaxLayerSize.y)/max;
			}

		});
	}
}
