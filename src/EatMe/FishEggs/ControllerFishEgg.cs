using System;
using EatMe.Pool;
using EatMe.Scripts.GameData;
using Calleza.Packets;
using UnityEngine;

namespace EatMe.FishEggs
{
    /// <summary>
    /// An egg laid by a fish. It glides from the server's start to its end position over one world
    /// frame and keeps drifting with its velocity until the next update. Its sprite is the one of
    /// its egg type; an exploding egg leaves an explosion effect behind when it is removed.
    /// </summary>
    public class ControllerFishEgg : MonoBehaviour, IPoolItem<FishEggData>
    {
        private const int MAX_EXTRAPOLATION_FRAME_COUNT = 60;
        private const float MAX_POSITION_DIFFERENCE = 5.0f;

        public event Action OnDestroyed;

        public long processedAtFrame = -1;

        /// <summary>
        /// One sprite per FishEggType, in the enum's order.
        /// </summary>
        public Sprite[] eggSprites;
        public GameObject explosionEffectPrefab;
        public float explosionEffectLifetime = 1.5f;

        private SpriteRenderer spriteRenderer;
        private Vector3 startMovementPosition;
        private Vector3 targetMovementPosition;
        private Vector3 driftVelocity;
        private float startMoveTime;
        private bool isMoving;

        public FishEggData FishEggData { get; private set; }

        public long Id
        {
            get { return FishEggData != null ? FishEggData.FishEggId : -1; }
        }

        private void Awake()
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        private void OnDestroy()
        {
            if (OnDestroyed != null)
            {
                OnDestroyed();
            }
        }

        public void SetData(FishEggData data)
        {
            FishEggData = data;
            processedAtFrame = -1;
            isMoving = false;

            int spriteIndex = (int)data.type;
            if (spriteRenderer != null && spriteIndex < eggSprites.Length)
            {
                spriteRenderer.sprite = eggSprites[spriteIndex];
            }
        }

        /// <summary>
        /// An egg that has drifted too far from the server's start position jumps back to it.
        /// </summary>
        public void UpdatePosition(Vector3 startPosition, Vector2 endPosition, Vector3 velocity)
        {
            startPosition.z = transform.position.z;
            if ((transform.position - startPosition).magnitude > MAX_POSITION_DIFFERENCE)
            {
                transform.position = startPosition;
            }

            startMovementPosition = transform.position;
            targetMovementPosition = new Vector3(endPosition.x, endPosition.y, transform.position.z);
            driftVelocity = new Vector3(velocity.x, velocity.y, 0);
            startMoveTime = Time.time;
            isMoving = true;
        }

        private void Update()
        {
            if (!isMoving || GameDataContainer.WorldData == null)
            {
                return;
            }

            float frameDurationMs = Mathf.Max(1, GameDataContainer.WorldData.FrameDuration);
            float elapsedMs = (Time.time - startMoveTime) * 1000f;
            if (elapsedMs <= frameDurationMs)
            {
                transform.position = Vector3.Lerp(startMovementPosition, targetMovementPosition, elapsedMs / frameDurationMs);
            }
            else
            {
                float driftMs = Mathf.Min(elapsedMs - frameDurationMs, MAX_EXTRAPOLATION_FRAME_COUNT * frameDurationMs);
                transform.position = targetMovementPosition + driftVelocity * driftMs;
            }
        }

        /// <summary>
        /// Leaves an explosion of the given size where the egg is; the effect removes itself after
        /// explosionEffectLifetime.
        /// </summary>
        public void Explode(float size)
        {
            isMoving = false;
            var explosion = Instantiate(explosionEffectPrefab, transform.position, Quaternion.identity);
            explosion.transform.SetParent(transform.parent);
            explosion.transform.localScale = Vector3.one * size;
            explosion.SetActive(true);
            Destroy(explosion, explosionEffectLifetime);
        }
    }
}
