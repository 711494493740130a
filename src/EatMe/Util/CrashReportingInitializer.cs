/*
 * Removes only this component in Start; its GameObject stays in place.
 */
using UnityEngine;

namespace EatMe.Util
{
    public class CrashReportingInitializer : MonoBehaviour
    {
        void Start()
        {
            //Clean up initializer component
            GameObject.Destroy(this);
        }
    }
}
