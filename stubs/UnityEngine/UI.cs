// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): not Unity's code; written for this
// project so that the game's scripts build and run on plain .NET. Nothing is drawn: graphics hold what
// they would show. Prefab files set them through m_Color, m_Sprite, m_Text (or the properties).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		// Sizes the RectTransform to the sprite's pixel size.
		public void SetNativeSize()
		{
			if (null != m_Sprite && null != rectTransform)
			{
				rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
			}
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		public string text { get { return m_Text; } set { m_Text = value; } }

		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}

	public class Button : MonoBehaviour
	{
		[SerializeField] UnityEvent m_OnClick = new UnityEvent();

		public bool interactable { get; set; } = true;

		public UnityEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			m_Calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray())
			{
				call();
			}
		}
	}
}
