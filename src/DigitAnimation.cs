/*
 * Animates a UI Text number toward a target value, interpolating linearly and formatting each
 * frame with format. ValueTo starts a repeating per-frame task through the task manager,
 * ValueUpdate advances it, and SetValue both snaps to a value and ends the run.
 */
using UnityEngine;
using UnityEngine.UI;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;

[RequireComponent(typeof(Text))]
public class DigitAnimation : MonoBehaviour {

	public float timeInSec;
	public Text text;
	public string format = "0";
	public float startValue, currentValue, targetValue;
	float timer;
	bool isProcessing = false;

	void Awake(){
		text = GetComponent<Text>();
	}

	public void SetValue(float value){
		startValue = value;
		currentValue = value;
		targetValue = value;
		timeInSec = 0;
		timer = 0;
		isProcessing = false;
        UpdateText();
	}

    public void ValueFromTo(float from, float value, float durationInSec = 0.25f)
    {
        currentValue = from;
        ValueTo(value, durationInSec);
    }

	public void ValueTo(float value, float durationInSec = .25f){
		// A call during a running animation restarts from the value currently shown, without
		// adding a second task.
		startValue = currentValue;
		targetValue = value;
        timeInSec = durationInSec;
		timer = 0;
		if(!isProcessing){
			isProcessing = true;
            MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(ValueUpdate);
		}
	}

	bool ValueUpdate(){
		currentValue = Mathf.Lerp(startValue, targetValue, timer / timeInSec);
		UpdateText();
		timer += Time.deltaTime;
		// The run ends at the duration or after an outside SetValue; the final SetValue snaps to
		// the exact target, so 0 to 100 shows 100 even if the last Lerp gave 94.
		isProcessing = timer < timeInSec && isProcessing;
		if(!isProcessing){
			SetValue(targetValue);
		}
		return isProcessing;
	}

	void UpdateText(){
		if(text != null){
			text.text = currentValue.ToString(format);
		}
	}
}
