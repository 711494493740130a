using UnityEngine;

namespace EatMe.Skills
{
    /// <summary>
    /// The glow around the skill button while a skill with a duration is active; it turns slowly
    /// while it shows.
    /// </summary>
    public class ActiveSkillButtonEffect : MonoBehaviour
    {
        private const float rotationSpeed = 90f;

        private bool isSkillActivated = false;

        public bool IsSkillActivated {
            get {
                return isSkillActivated;
            }
        }

        private void Awake()
        {
            gameObject.SetActive(isSkillActivated);
        }

        private void Update()
        {
            if (isSkillActivated)
            {
                transform.Rotate(0, 0, -rotationSpeed * Time.deltaTime);
            }
        }

        public void StartEffect()
        {
            isSkillActivated = true;
            gameObject.SetActive(isSkillActivated);
        }

        public void StopEffect()
        {
            isSkillActivated = false;
            gameObject.SetActive(isSkillActivated);
            transform.localRotation = Quaternion.identity;
        }
    }
}
