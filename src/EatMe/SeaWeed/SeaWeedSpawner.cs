/*
 * Keeps each live sea weed in a dictionary keyed by its id and recycles despawned controllers
 * through a queue. It instantiates from SpawnPrefab only when that queue is empty. Spawn, trap and
 * destroy requests look controllers up by id and log an error when the id is unknown. A coroutine
 * started by UpdateSeaweedStates repeatedly sets each sea weed to Danger when any trappable split
 * fish of the local player is close, and to Harmless otherwise.
 */
using EatMe.Character;
using EatMe.Scripts.Util;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.SeaWeed {
	public class SeaWeedSpawner : MonoSingleton<SeaWeedSpawner> {
		public SeaWeedController SpawnPrefab;

		private Coroutine updateSeaWeedTask = null;

		private readonly Dictionary<short, SeaWeedController> spawnedSeaWeed = new Dictionary<short, SeaWeedController>();
		private readonly Queue<SeaWeedController> pooledSeaWeed = new Queue<SeaWeedController>();

		private class SeaWeedNotFoundException : Exception {
			public short Id;
		}

		public void UpdateSeaweedStates() {
			// Stops a running loop first, so only one state loop runs after each call.
			if( updateSeaWeedTask != null ) {
				StopCoroutine( updateSeaWeedTask );
				updateSeaWeedTask = null;
			}

			// This call uses a 0.75 second interval instead of the coroutine's 0.5 second default.
			updateSeaWeedTask = StartCoroutine( UpdateSeaWeedStates( 0.75f ) );
		}

		/// <summary>
		/// Returns the live dictionary itself, so callers see later spawns and removals.
		/// </summary>
		public Dictionary<short, SeaWeedController> GetAllSeaWeed() {
			return spawnedSeaWeed;
		}

		public void DestroySeaWeed( short seaWeedId ) {
			SeaWeedController seaWeed = GetSeaWeed( seaWeedId );

			if( seaWeed != null ) {
				DespawnSeaWeed( seaWeed );
			} else {
				Debug.LogError( "Trying to destory sea weed that does not exist: " + seaWeedId );
			}
		}

		public void SeaWeedTrappedPlayer( short seaWeedId, short eaterId ) {
			SeaWeedController seaWeed = GetSeaWeed( seaWeedId );

			if( seaWeed != null ) {
				seaWeed.ShowElectricEffect( eaterId );
			} else {
				Debug.LogError( "trapped player sea weed doesnt exist: " + seaWeedId + " player: " + eaterId );
			}

		}

		public void SpawnSeaWeed( params SeaWeedData[] seaWeedDatas ) {
			Array.ForEach( seaWeedDatas, seaWeedData => CreateSeaWeed( seaWeedData ) );
		}

		private SeaWeedController CreateSeaWeed( SeaWeedData seaWeedData ) {
			SeaWeedController seaWeed;
			// A duplicate id is logged and its existing controller is reused with the new data.
			// For example, spawning id 3 twice leaves one controller for 3 holding the second
			// data.
			if( spawnedSeaWeed.ContainsKey( seaWeedData.SeaWeedId ) ) {
				Debug.LogError( "Spawning sea weed: " + seaWeedData.SeaWeedId + " but it already exists" );
				seaWeed = spawnedSeaWeed[seaWeedData.SeaWeedId];
			} else {
				// Reuse a pooled controller if there is one, and otherwise instantiate a new one.
				seaWeed = pooledSeaWeed.Count == 0 ? CreateNewSeaWeed() : pooledSeaWeed.Dequeue();
			}

			if( spawnedSeaWeed.ContainsKey( seaWeedData.SeaWeedId ) ) {
				spawnedSeaWeed[seaWeedData.SeaWeedId] = seaWeed;
			} else {
				spawnedSeaWeed.Add( seaWeedData.SeaWeedId, seaWeed );
			}

			seaWeed.SetSeaWeedData( seaWeedData );
			return seaWeed;
		}

		private IEnumerator UpdateSeaWeedStates( float refreshInterval = 0.5f ) {
			while( true ) {
				// The fish list is rebuilt on every pass, so splits and fish that can no longer be
				// trapped are picked up each interval.
				List<EatMe.Character.CharacterController> allCharacterController = MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner( MonoSingleton<WorldService>.Instance.PlayerId )
					.Where( fish => fish.CanGetTrapped() )
					.ToList();

				foreach( SeaWeedController seaWeed in spawnedSeaWeed.Values ) {
					// Any single close fish makes this sea weed dangerous.
					bool isDangerous = allCharacterController.Any( ( characterController ) => seaWeed.IsFishClose( characterController ) );
					seaWeed.SetMode( isDangerous ? SeaWeedMode.Danger : SeaWeedMode.Harmless );
				}

				yield return new WaitForSeconds( refreshInterval );
			}
		}

		public void RemoveAllSeaWeed( bool forceCleanup ) {
			// Takes a copy of the values first, because DespawnSeaWeed removes entries and
			// changing a dictionary while enumerating it throws.
			spawnedSeaWeed.Values.ToList().ForEach( seaweed => DespawnSeaWeed( seaweed ) );
		}

		private SeaWeedController GetSeaWeed( short seaWeedId ) {
			SeaWeedController seaWeed;
			// On a miss, the out value stays null and the callers log their own error as well.
			if( !spawnedSeaWeed.TryGetValue( seaWeedId, out seaWeed ) ) {
				Debug.LogError( "Sea weed not found: " + seaWeedId );
			}

			return seaWeed;
		}

		private void DespawnSeaWeed( SeaWeedController seaWeed ) {
			// Removal must come before ExecuteDeathAnimation, which resets SeaWeedId to -1 and
			// would leave the entry keyed by the old id.
			spawnedSeaWeed.Remove( seaWeed.SeaWeedId );
			seaWeed.ExecuteDeathAnimation();
			pooledSeaWeed.Enqueue( seaWeed );
		}

		private SeaWeedController CreateNewSeaWeed() {
			SeaWeedController seaWeed = Instantiate( SpawnPrefab );
			// New instances are parented under the spawner.
			seaWeed.transform.SetParent( transform );
			return seaWeed;
		}
	}
}
