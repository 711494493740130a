/*
 * Cycles a Text through TextToScroll, showing each entry for ShowTextSeconds in a coroutine that
 * starts on enable and loops while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Text))]
public class TextScroller : MonoBehaviour {

    Text Text;

    public float ShowTextSeconds;
    public string[] TextToScroll;
    int scrollIndex = 0;

    void Awake(){
        Text = GetComponent<Text>();
    }

    void OnEnable(){
        StartCoroutine(ScrollTextLoop());
    }

    void OnDisabled(){
        scrollIndex = 0;
    }

    IEnumerator ScrollTextLoop(){
        while(gameObject.activeInHierarchy && gameObject.activeSelf){
            // Wraps the index, so with three entries the text shows entries 0, 1 and 2, then 0
            // again.
            if(scrollIndex == TextToScroll.Length){
                scrollIndex = 0;
            }

            Text.text = TextToScroll[scrollIndex++];
            yield return new WaitForSeconds(ShowTextSeconds);
        }
    }
}
