/*
 * Moves this object from the Horizontal and Vertical input axes at speed units per second, clamped
 * to the range from -max to max on both axes.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using BranoVex.Util;
using UnityEngine;

public class TestMover : MonoBehaviour
{
    public float worldSize = 300;
    public float speed = 100f;

    float max;
    float min;

    /// <summary>
    /// Starts at the origin, not at the object's own position, so the first Update snaps the object
    /// there.
    /// </summary>
    Vector3 position;
    Vector3 moveDir;

    void Start()
    {
        SetMaxCood(worldSize);
    }

    void Update()
    {
        moveDir.x = Input.GetAxis("Horizontal");
        moveDir.y = Input.GetAxis("Vertical");
        position += moveDir * speed * Time.deltaTime;
        position.x = Mathf.Clamp(position.x, min, max);
        position.y = Mathf.Clamp(position.y, min, max);

        transform.position = position;
    }

    public void SetMaxCood(float max)
    {
        this.max = max;
        this.min = -max;
    }
}
