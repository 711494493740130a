/*
 * Shows the fish's name as a text label that fades in on the main canvas. Start creates the label
 * from the nameObject prefab with the current fishName, fades it from transparent to opaque over
 * two seconds and moves it under this fish. OnDestroy destroys the label together with the fish.
 * SetName only affects the label if called before Start, since the text is set once at creation.
 */
using UnityEngine;
using EatMe.Util;
using UnityEngine.UI;

namespace EatMe.Character
{
    public class FishNameController : MonoBehaviour
    {
        public string fishName;
        Transform canvas;
        private GameObject nameLabel;
        public GameObject nameObject;
        public Transform fish;

        // Use this for initialization
        void Start()
        {
            canvas = GameObject.FindWithTag(Tags.MainCanvas).transform;

            nameLabel = createElement(nameObject, Camera.main.ScreenToWorldPoint(this.transform.position));
            nameLabel.GetComponent<Text>().CrossFadeAlpha(0f, 0f, false);
            nameLabel.GetComponent<Text>().CrossFadeAlpha(1f, 2f, false);

            nameLabel.transform.SetParent(this.transform);
        }

        public GameObject createElement(GameObject element, Vector3 pos)
        {
            GameObject temp = Instantiate(element, Vector3.zero, Quaternion.identity);
            temp.transform.SetParent(canvas);
            temp.GetComponent<Text>().text = fishName;
            temp.transform.localScale = new Vector3(1f, 1f, 1f);

            return temp;
        }

        public void SetName(string name)
        {
            fishName = name;
        }

        void OnDestroy()
        {
            Destroy(nameLabel);
        }
    }
}
