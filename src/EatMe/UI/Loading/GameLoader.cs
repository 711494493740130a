/*
 * Loads the additive game scene once at startup, and loads the game world's camera and environment
 * prefabs from Resources on demand. The config flag BATTLE_TOURAMENT_MODE picks between the
 * tournament and main variants. The flags loadingGameWorld and GameWorldLoaded stop loads from
 * overlapping, and a loaded world is rebuilt only when the mode has changed. Later LoadGame calls
 * ask the lobby to show instead of loading again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Util;
using BranoVex.Auth;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Popup;
using EatMe.Scripts.GameState;
using EatMe.UI.Game;
using EatMe.Config;

namespace EatMe.UI.Loading
{
    public class GameLoader : MonoSingleton<GameLoader>
    {
        // ASSETS
        private const string MAIN_CAMERA_PATH = "Views/Game/Main Camera";
        private const string TOURNAMENT_CAMERA_PATH = "Views/Game/Main Camera Tournament";

        private const string MAIN_ENV_PATH = "Views/Game/Env3.0";
        private const string TOURNAMENT_ENV_PATH = "Views/Game/Env3.0_Tournament";

        public bool GameWorldLoaded;
        public bool GameLoaded;

        private bool loadingGameWorld;
        private bool isTournamentWorld;

        private Object mainCamera;
        private Object Env;

        private void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            LoadGame();
        }

        public void LoadGameWorld()
        {
            var tournamentMode = MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.BATTLE_TOURAMENT_MODE);

            // A load starts only when none is running and either no world is loaded or the loaded
            // world's mode differs from the config. For example, a main world loaded while
            // tournament mode is on triggers a reload.
            if (!loadingGameWorld && (!GameWorldLoaded || isTournamentWorld != tournamentMode))
            {
                isTournamentWorld = tournamentMode;

                // The flags are set before the coroutine starts, so a second call in the same
                // frame is turned away.
                GameWorldLoaded = false;
                loadingGameWorld = true;
                StartCoroutine(LoadGameWorldTask());
            }
            else
            {
                BranoVex.Util.Debug.LogFormat("Don't need to LoadGameWorld : loading:{0} | loaded:{1} | lastIsTournament:{2} | isTournament:{3}",
                    loadingGameWorld, GameWorldLoaded, isTournamentWorld, tournamentMode);
            }
        }

        private IEnumerator LoadGameWorldTask()
        {
            if (mainCamera != null)
            {
                // The previous world is destroyed, a frame is yielded, and then unused assets are
                // unloaded, so the old world's assets are freed before the next one loads.
                DestroyImmediate(mainCamera);
                mainCamera = null;
            }

            if (Env != null)
            {
                DestroyImmediate(Env);
                Env = null;
            }

            yield return null;
            Resources.UnloadUnusedAssets();

            var loadRequest = Resources.LoadAsync(isTournamentWorld ? TOURNAMENT_CAMERA_PATH : MAIN_CAMERA_PATH);
            yield return loadRequest;

            // The loaded asset is cast to GameObject, so the camera prefab at this path must be a
            // GameObject.
            mainCamera = Object.Instantiate(loadRequest.asset);

            var parallaxScalers = ((GameObject)mainCamera).GetComponentsInChildren<ProCamera2DParallaxScaler>();
            // Each parallax scaler under the camera is given the current world data as soon as the
            // camera exists.
            System.Array.ForEach(parallaxScalers,
                    scaler => scaler.OnReceivedWorldData(GameDataContainer.WorldData));

            loadRequest = Resources.LoadAsync(isTournamentWorld ? TOURNAMENT_ENV_PATH : MAIN_ENV_PATH);
            yield return loadRequest;

            Env = Object.Instantiate(loadRequest.asset);

            GameWorldLoaded = true;
            loadingGameWorld = false;
        }

        public void LoadGame()
        {
            if (!GameLoaded)
            {
                // The flag is set before the coroutine starts, so any later call takes the lobby
                // branch instead.
                GameLoaded = true;
                Singleton<LoadingController>.Instance.StartLoading();

                StartCoroutine(LoadGameTask());
            }
            else
            {
                Singleton<LobbyService>.Instance.OnRequestShowLobby();
            }
        }

        public void OnSwitchedWindowTab(string boolean)
        {
            // Only the exact string "true" counts as focused; any other value passes false.
            Server.INSTANCE.GetMasterServerConnection().FocusOnWindowTab(boolean == "true");
        }

        private IEnumerator LoadGameTask()
        {
            AsyncOperation op = SceneManager.LoadSceneAsync((int)Scenes.GameScene, LoadSceneMode.Additive);

            // With activation held back, Unity stops the scene's progress at 0.9, so the loop
            // waits for that point before allowing activation.
            op.allowSceneActivation = false;

            while(op.progress < 0.9f)
            {
                yield return 0;
            }

            op.allowSceneActivation = true;

            while (!op.isDone)
            {
                yield return 0;
            }

            // The wait lets the new scene finish its frame before GameController is switched off.
            yield return new WaitForEndOfFrame();

            Singleton<GameController>.Instance.SetActive(false);
        }
    }
}
