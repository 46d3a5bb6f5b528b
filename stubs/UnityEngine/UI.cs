// Stand-in for the Unity engine's UI components: plain value holders with the members the
// scripts use. Nothing is drawn; the player's show command prints them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		AnimatorStateInfo state;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return state;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			state.nameHash = stateNameHash;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Slider : Behaviour
	{
		float current;

		/// <summary>Called with the new value when it changes, as the scene's event wiring does.</summary>
		public List<Action<float>> onValueChanged = new List<Action<float>>();

		public float value
		{
			get { return current; }
			set {
				if (current == value) {
					return;
				}
				current = value;
				foreach (Action<float> listener in onValueChanged) {
					listener(value);
				}
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1f;
	}

	public class InputField : Behaviour
	{
		public Text textComponent;

		// Setting the text also shows it in its text component, as in the engine.
		public string text
		{
			get { return textComponent.text; }
			set { textComponent.text = value; }
		}
	}
}
