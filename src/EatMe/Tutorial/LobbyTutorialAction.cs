/*
 * Describes one lobby tutorial step: its action type, bubble data and localized description, plus,
 * for click steps, the button and the transform to bring forward. The tooltip constructor uses a
 * bare "{0}" template, so the passed value becomes the whole text.
 */
using UnityEngine.UI;
using UnityEngine;
using EatMe.Tutorial;
using EatMe.UI.Bubble;

namespace EatMe.Tutorial
{
	public class LobbyTutorialAction
	{
		public readonly LobbyTutorialActionType actionType;
		public readonly BubbleMsgViewData bubbleData;
		public readonly string descriptionKey;
		public readonly Button actionBtn;
		public readonly Transform bringToFrontTrm;
		public readonly LobbyTutorialState tutorialState;

		private const string DESC_FORMAT = "Tutorial_{0}";
		private const string VALUE_FORMAT = "{0}";

		public LobbyTutorialAction(LobbyTutorialActionType action, BubbleMsgViewData data, LobbyTutorialState state, Button btn = null, Transform bringToFront = null, object value = null)
		{
			actionType = action;
			bubbleData = data;
			// Only FORCE_INTRO shows the fish in the bubble.
			bubbleData.ShowFish = action == LobbyTutorialActionType.FORCE_INTRO;
			// The state's name picks the key, as in Tutorial_ plus the state. The localized text
			// is kept as the template that SetParam formats.
			description = descriptionKey = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(DESC_FORMAT, state));
			tutorialState = state;
			// Only CALLOUT and FORCE_CLICK keep a button; FORCE_CLICK brings the given transform
			// forward, or the button's own transform when none is given.
			actionBtn = (action == LobbyTutorialActionType.CALLOUT || action == LobbyTutorialActionType.FORCE_CLICK) ? btn : null;
			bringToFrontTrm = action == LobbyTutorialActionType.FORCE_CLICK ? (bringToFront != null ? bringToFront : btn.transform) : null;
			SetParam(value);
		}

		public LobbyTutorialAction(BubbleMsgViewData data, object value)
		{
			actionType = LobbyTutorialActionType.TOOLTIP;
			bubbleData = data;
			bubbleData.ShowFish = false;
			descriptionKey = VALUE_FORMAT;
			SetParam(value);
		}

		public string description { get; private set; }

		/// <summary>
		/// Formats again from the stored template on every call, so repeated calls don't stack;
		/// null keeps the current text. Ints and floats also go through plural handling, for
		/// example int 3 is parsed back as 3.0f.
		/// </summary>
		public void SetParam(object value)
		{
			if (value != null)
			{
				description = string.Format(descriptionKey, value);
                if (value is float || value is int)
                {
                    description = StringUtil.GetPluralString(description, float.Parse(value.ToString()));
                }
			}
		}
	}

	
}
