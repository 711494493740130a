/*
 * Displays one lobby fish model under this object and caches every fish type it has shown, so
 * switching back reuses the existing instance. SetFish activates the matching cached or newly
 * instantiated model and takes its UICharacterController; most other methods forward to that
 * controller and do nothing while it is null. UnloadFishIcon releases and destroys every cached
 * model. Graying adds an HSV shader controller on first use.
 */
using System.Collections;
using System.Collections.Generic;
using EatMe.Character;
using EatMe.Util;
using BranoVex.Util;
using EatMe.Scripts.Util;
using UnityEngine;

public class FishIcon : MonoBehaviour
{
    protected Dictionary<FishType, GameObject> fishs;
    protected GameObject currentFish;
    protected FishType fishType;

    protected UICharacterController UICharacterController;
    protected Animator animator;
    protected HSVRangeShaderController HSVRange;

    protected bool playAnimation = true;

    public GameObject Fish
    {
        get { return currentFish; }
    }

    public int FishId
    {
        get { return (int) fishType; }
    }

    public void PlayAnimation(bool flag)
    {
        playAnimation = flag;
        if (animator != null)
            animator.enabled = flag;
    }

    public void PlayEatAnimation()
    {
        if (UICharacterController != null)
            UICharacterController.PlayEatAnimation();
    }
    
    public void PlayEvoAnimation(sbyte evoId)
    {
        if (UICharacterController != null)
        {
            UICharacterController.PlayEvoAnimation();
            // The coroutine applies the evolution change itself after a fixed delay.
            StartCoroutine(StartEvoAnimation(evoId));
        }
    }

    public void SetGray(bool flag)
    {
        InitHSVRange();
        // Gray sets saturation to -1 and value to -0.1; false resets both to 0.
        HSVRange.SetSaturation(flag ? -1 : 0);
        HSVRange.SetValue(flag ? -.1f : 0);
    }

    public void SetFish(FishType fish, sbyte evolution = 0, int skinId = 0)
    {
        // A new model is fetched only when none is shown or the type changes, while evolution,
        // skin and the eat animation are applied on every call.
        if (currentFish == null || fish != fishType)
        {
            if (currentFish != null)
                currentFish.SetActive(false);

            currentFish = GetFish(fish);
            currentFish.SetActive(true);
            
            fishType = fish;
            UICharacterController = currentFish.GetComponent<UICharacterController>();
        }

        UICharacterController.SetEvolution(evolution, skinId, false);
        UICharacterController.PlayEatAnimation();
    }

    public void SetSkin(int skinId)
    {
        if (UICharacterController != null)
            UICharacterController.SetSkinId(skinId);
    }

    public void SetColor(Color color)
    {
        if (UICharacterController != null)
        {
            UICharacterController.SetColor(color);
        }
    }

    public void PlayEatingAnimation()
    {
        if (UICharacterController != null)
        {
            UICharacterController.PlayEatAnimation();
        }
    }

    public void UnloadFishIcon()
    {
        // Releases each cached type's prefab, then unloads and destroys its instance. Clearing the
        // cache and the controller afterwards makes the next SetFish instantiate again.
        if(fishs != null && fishs.Count > 0)
        {
            foreach (var key in fishs.Keys)
            {
                Singleton<LobbyFishResources>.Instance.ReleasePrefab(key);
                UICharacterController controller = fishs[key].GetComponent<UICharacterController>();
                controller.UnloadAsset();
                Destroy(fishs[key]);
            }

            UICharacterController = null;
            currentFish = null;
            fishs.Clear();
        }
    }

    #region privates
    protected void OnMaterialUpdated(Material material)
    {
        
    }

    protected GameObject GetFish(FishType fish)
    {
        if (fishs == null)
            fishs = new Dictionary<FishType, GameObject>();

        GameObject _fishObj = null;
        // On a cache miss, the prefab for this type is instantiated under this object and stored.
        if (!fishs.TryGetValue(fish, out _fishObj))
        {
            _fishObj = GameObjectUtil.InstantiatePrefabInChildren(gameObject, Singleton<LobbyFishResources>.Instance.GetPrefab(fish));
            fishs.Add(fish, _fishObj);
        }

        return _fishObj;
    }
    
    protected void InitHSVRange()
    {
        // The component is added once and reused, but Init runs on every call.
        if (HSVRange == null)
        {
            HSVRange = gameObject.AddComponent<HSVRangeShaderController>();
            HSVRange.OnMaterialUpdatedEvent += OnMaterialUpdated;
        }
        HSVRange.Init();
    }
    
    protected IEnumerator StartEvoAnimation(sbyte evoId)
    {
        yield return new WaitForSeconds(1.13f);
        
        UICharacterController.SetEvolution(evoId, -1, true);
    }

    #endregion
}
