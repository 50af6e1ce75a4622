// Stand-in for the Unity engine (UnityEngine.UI): not Unity's code; written for this project so that
// the game's scripts build and run on plain .NET. Nothing is drawn: graphics hold what they would
// show. Prefab files set them through m_Color, m_Sprite, m_Text (or the properties).

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		// Sizes the RectTransform to the sprite's pixel size.
		public void SetNativeSize()
		{
			if (null != m_Sprite && null != rectTransform)
			{
				rectTransform.m_SizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
			}
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Button : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}
}
