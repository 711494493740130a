/*
 * Starts, pauses or stops a recording session as the game state changes, and captures a screenshot
 * thumbnail when recording starts. The capture waits for the end of the frame and reads the screen
 * into a texture. It hands the texture to OnThumbnailTextureReadyEvent subscribers and keeps it as
 * the last screenshot, which ShareImage encodes to PNG and shares with a fixed message.
 */
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.Scripts.Util;
using BranoVex.Share;
using BranoVex.Util;
using Calleza.Enums;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace EatMe.Util
{
  public class EveryplayService : Singleton<EveryplayService>
  {
    /// <summary>
    /// Compared with SystemInfo.systemMemorySize, which Unity reports in megabytes.
    /// </summary>
    private const int LOW_MEMORY_DEVICE = 768;
    private const float DEFAULT_CANVAS_HEIGHT = 768.0f;
    private const float DEFAULT_FACECAM_POS_Y = 150.0f;
    private const string SHARE_CONTENT = "Come play and eat me! https://app.adjust.com/TRACKER_TOKEN";

    public event Action<Texture2D> OnThumbnailTextureReadyEvent;

    public bool HasVideoRecorded { get; private set; }
    public bool FaceCamPermissionGranted { get; private set; }
    public bool IsSupported
    {
      get
      {
        if (SystemInfo.systemMemorySize < LOW_MEMORY_DEVICE)
          return false;

        return false;
      }
    }
    /// <summary>
    /// Scales the 150 pixel offset from the 768 pixel reference height to the real screen, e.g. a
    /// 1536 pixel tall screen gives 300.
    /// </summary>
    private int FaceCamPosY { get { return Mathf.FloorToInt(DEFAULT_FACECAM_POS_Y * ((float)Screen.height / DEFAULT_CANVAS_HEIGHT)); } }

    /// <summary>
    /// Defers a start until OnReadyForRecording, which starts recording once and clears the flag.
    /// </summary>
    private bool startRecordImmediate;
    private Texture2D lastScreenshot;

    protected override void OnInitialized()
    {
      Debug.Log("EveryplayService OnInitialized");
      Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
      Singleton<GameOverController>.Instance.OnMatchOverAnimationCompletedEvent += OnMatchOverAnimationCompleted;
    }

    private void OnFaceCamSessionStarted()
    {
    }

    private void OnFaceCamRecordingPermission(bool permission)
    {
      FaceCamPermissionGranted = permission;
      Debug.LogFormat("Everyplay OnFaceCamRecordingPermission:{0}", permission);
      // Stores the permission first, then applies the face cam setting read from the config
      // service.
      FaceCamEnable(MonoSingleton<EatMe.Config.ConfigService>.Instance.GetConfigBool(EatMe.Config.ConfigNames.EVERYPLAY_FACE_CAM_ENABLE));
    }

    private void OnReadyForRecording(bool isReady)
    {
      Debug.LogFormat("Everyplay OnReadyForRecording:{0} | IsSupport:{1}", isReady, IsSupported);
      if (startRecordImmediate)
      {
        StartRecord();
        startRecordImmediate = false;
      }
    }

    private void OnRecordingStarted()
    {
      TakeThumbnail();
    }

    private void OnRecordingStopped()
    {
    }

    private void OnUploadVidioStarted(int videoId)
    {
      Debug.LogFormat("Everyplay OnUploadVidioStarted:{0}", videoId);
    }

    private void OnUploadVideoProgress(int videoId, float progress)
    {
      Debug.LogFormat("Everyplay OnUploadVideoProgress:{0} progess:{1}", videoId, progress);
    }

    private void OnUploadVideoCompleted(int videoId)
    {
      Debug.LogFormat("Everyplay OnUploadVideoCompleted:{0}", videoId);
    }

    private void OnThumbnailTextureReady(Texture2D tex, bool portrait)
    {
      if (OnThumbnailTextureReadyEvent != null)
      {
        OnThumbnailTextureReadyEvent(tex);
      }

      // The service owns the stored texture: the previous screenshot is destroyed once subscribers
      // have the new one, so listeners must not keep an older texture.
      if (lastScreenshot != null)
      {
        UnityEngine.GameObject.DestroyObject(lastScreenshot);
      }
      lastScreenshot = tex;
    }

    private void OnGameStateUpdated(Calleza.Enums.GameState state)
    {
      // TABLE starts recording, LOBBY stops it and OFFLINE pauses it, and other states are
      // ignored. The end of the match-over animation also stops it.
      switch (state)
      {
        case Calleza.Enums.GameState.OFFLINE:
          PauseRecord();
          break;
        case Calleza.Enums.GameState.LOBBY:
          StopRecord();
          break;
        case Calleza.Enums.GameState.TABLE:
          StartRecord();
          break;
      }
    }

    private void OnMatchOverAnimationCompleted()
    {
      StopRecord();
    }

    public void StartRecord()
    {
      OnRecordingStarted();
    }

    public void PauseRecord()
    {
    }

    public void StopRecord()
    {
      OnRecordingStopped();
    }

    public void WatchReplay()
    {
    }

    public void ShareImage()
    {
      if (lastScreenshot != null)
      {
        Share.ShareImage(lastScreenshot.EncodeToPNG(), SHARE_CONTENT);
      }
    }

    public void ShareVideo()
    {
    }

    public void ShowEveryplay()
    {
    }

    public void FaceCamEnable(bool enable)
    {
    }

    public void FaceCamToggle()
    {
    }

    public void TakeThumbnail()
    {
      // ReadPixels copies from the rendered frame, so the capture waits until this frame has
      // finished rendering.
      MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.StartWaitForEndOfFrame(TakeScreenshot);
    }

    private void TakeScreenshot()
    {
      // A full-screen RGB24 texture without mipmaps, and Apply uploads the read pixels before the
      // texture is handed on.
      Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
      tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
      tex.Apply();
      OnThumbnailTextureReady(tex, false);
    }
  }
}
