// Stand-in for TextMesh Pro: text components whose SetText sets the text shown.
namespace TMPro
{
	public class TMP_Text : UnityEngine.Component
	{
		public string text;
		public void SetText(string value) => text = value;
	}

	public class TextMeshProUGUI : TMP_Text { }
	public class TextMeshPro : TMP_Text { }
}
