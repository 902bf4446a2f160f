// Stand-in for NGUI's widgets UIWidget, UILabel, UISprite and UITexture, the UIAtlas and NGUIText.Alignment (they hold what is set on them; nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	// As in NGUI, alpha is the alpha channel of the widget's colour.
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public NGUIText.Alignment alignment;
	public int fontSize = 16;
	public int spacingX;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas { get; set; }
	public string spriteName = "";

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
	public Material material { get; set; }
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial { get; set; }
}

public class NGUIText
{
	public enum Alignment { Left, Center }
}
