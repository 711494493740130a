/*
 * Persists the selected fish and the login times in PlayerPrefs across sessions. Data is loaded
 * once in Start. It is saved whenever the launcher reports that the application is paused, through
 * a handler subscribed during initialization. Each key is the enum member's name, so renaming a
 * member loses its saved value.
 */
using System;
using BranoVex.Util;
using UnityEngine;

using EatMe.Character;
using EatMe.Scripts.GameData;

namespace EatMe.GameData
{
    public class SavedDataService : Singleton<SavedDataService>
    {
        protected override void OnInitialized ()
        {
            base.OnInitialized();
            EatMeGameLauncher.Instance.OnApplicationPausedEvent += this.OnApplicationPause;
		}
		
		
        void Start()
        {
            LoadSavedData();
		}
        
        private void OnApplicationPause( bool paused ) {
			if ( paused ) {
				SaveGameData();
			}
		}
		
		//all saving goes here - called in onPause()
		private void SaveGameData()
		{
            // Game Data
            PlayerPrefs.SetInt( SavedDataNames.SELECTED_FISH.ToString(), (int) GameDataContainer.SelectedFish );
            
			// login
			PlayerPrefs.SetString( SavedDataNames.LAST_LOGIN.ToString(), DateTime.UtcNow.Ticks.ToString() );
			PlayerPrefs.Save();
		}
		
		// load from player prefs
		private void LoadSavedData()
		{
			
			// On first launch both times are set to now so the Int64.Parse calls below find a
			// value. A fish that was never saved reads as FishType value 0.
			if ( !PlayerPrefs.HasKey( SavedDataNames.FIRST_LOGIN.ToString() ) )
			{
				PlayerPrefs.SetString( SavedDataNames.FIRST_LOGIN.ToString(), DateTime.UtcNow.Ticks.ToString() );
				PlayerPrefs.SetString( SavedDataNames.LAST_LOGIN.ToString(), DateTime.UtcNow.Ticks.ToString() );
			}
			
			// Game Data
		    GameDataContainer.SelectedFish = (FishType) PlayerPrefs.GetInt( SavedDataNames.SELECTED_FISH.ToString(), 0 );
			
			// login
			long firstLogin = Int64.Parse( PlayerPrefs.GetString( SavedDataNames.FIRST_LOGIN.ToString() ) );
			// Times are kept as tick strings because PlayerPrefs has no 64-bit integer setter.
			// LAST_LOGIN holds the time of the most recent pause save.
			long lastLogin = Int64.Parse( PlayerPrefs.GetString( SavedDataNames.LAST_LOGIN.ToString() ) );
			GameDataContainer.firstLoginDate = new DateTime( firstLogin );
			GameDataContainer.lastLoginDate = new DateTime( lastLogin );
		}
		
		public enum SavedDataNames
		{
            SELECTED_FISH = 1,
            MOVEMENT_TYPE,
            
            FIRST_LOGIN,
			LAST_LOGIN
		}
	}
}
